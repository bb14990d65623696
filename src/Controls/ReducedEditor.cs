/*
 * An Editor subclass that adds one bindable integer, EditorMinHeight, which defaults to zero.
 */
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class ReducedEditor : Editor
    {
        /// <summary>
        /// Registering it as a BindableProperty lets styles and bindings set it; the getter casts
        /// the stored value back to int.
        /// </summary>
        public static readonly BindableProperty EditorMinHeightProperty =
           BindableProperty.Create(propertyName: "EditorMinHeight",
          returnType: typeof(int),
          declaringType: typeof(ReducedEditor),
          defaultValue: 0);

		public int EditorMinHeight
		{
			get { return (int)GetValue(EditorMinHeightProperty); }
			set { SetValue(EditorMinHeightProperty, value); }
		}
	}
}
