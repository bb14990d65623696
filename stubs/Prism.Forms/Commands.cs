// Stand-in for Prism (Prism.Commands: DelegateCommand, DelegateCommand<T>), written from the app's callers.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This stub invokes the handlers directly on the calling thread, whereas Prism posts the
        /// event to the synchronization context captured when the command was created.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);

        protected abstract bool CanExecute(object parameter);

        protected abstract void Execute(object parameter);

        /// <summary>Raises CanExecuteChanged whenever the property named by `() => Owner.Property` changes.</summary>
        protected void ObservesPropertyInternal(LambdaExpression propertyExpression)
        {
            if (!(propertyExpression.Body is MemberExpression member))
                throw new ArgumentException("The expression must name a property, as in () => Property.", nameof(propertyExpression));
            // The owner is evaluated once, so for () => A.B.C this stub hears only changes to C on
            // that one A.B object; Prism follows each link of the path and throws when a property
            // is observed twice.
            var owner = member.Expression == null ? null : Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            if (!(owner is INotifyPropertyChanged notifier))
                throw new ArgumentException($"The owner of {member.Member.Name} does not implement INotifyPropertyChanged.", nameof(propertyExpression));
            var name = member.Member.Name;
            notifier.PropertyChanged += (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                    RaiseCanExecuteChanged();
            };
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            canExecute = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        protected override bool CanExecute(object parameter) => canExecute();

        protected override void Execute(object parameter) => execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        readonly Action<T> execute;

        public DelegateCommand(Action<T> executeMethod)
        {
            execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        protected override bool CanExecute(object parameter) => true;

        protected override void Execute(object parameter) => execute(parameter == null ? default : (T)parameter);
    }
}
