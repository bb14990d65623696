// Namespaces that some files name in a using directive but from which nothing is used; a
// namespace exists for the compiler only when it holds a type, so each holds an empty one.

namespace FENNORIX.Model.Support { internal static class NamespaceHolder { } }

namespace FENNORIX.Misc.BaseClasses { internal static class NamespaceHolder { } }

namespace FENNORIX.Misc.Enums { internal static class NamespaceHolder { } }

namespace FENNORIX.Helpers { internal static class NamespaceHolder { } }

namespace FENNORIX.Services { internal static class NamespaceHolder { } }

namespace FENNORIX.Popups { internal static class NamespaceHolder { } }

namespace FENNORIX.Activities { internal static class NamespaceHolder { } }
