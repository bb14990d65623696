using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using Prism.Commands;

namespace FENNORIX.Misc
{
    /// <summary>
    /// List row wrapper: one item, its tap command (run with the item) and its selection and
    /// filter flags. Selected and Filtered raise change notifications only when the value changes.
    /// </summary>
    public class Commandable<T> : INotifyPropertyChanged
    {
        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value)
                    return;

                _selected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts true so rows are shown before any filter runs.
        /// </summary>
        private bool _filtered = true;
        public bool Filtered
        {
            get => _filtered;
            set
            {
                if (_filtered == value)
                    return;

                _filtered = value;
                RaisePropertyChanged();
            }
        }

        public T Target { get; set; }

        public ICommand Command { get; }

        public Commandable(T target, Action<T> action)
        {
            Target = target;
            Command = new DelegateCommand<T>(action);
        }

        private void RaisePropertyChanged([CallerMemberName] string Name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
