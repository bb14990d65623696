/*
 * Image button that shows itself at full opacity when its Command can execute with the current
 * CommandParameter, and at half opacity when it cannot. It moves its CanExecuteChanged
 * subscription from the old command to the new one each time Command is replaced, and checks the
 * new command right away.
 */
using Prism.Commands;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    class CustomImageButton : ImageButton
    {
        public CustomImageButton()
        {
        }
        protected override void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            // During the change, Command still holds the old value, so the handler is removed from
            // the outgoing command; otherwise that command would keep changing this button's
            // opacity.
            if (propertyName == nameof(Command))
            {
                if (Command != null)
                    Command.CanExecuteChanged -= Command_CanExecuteChanged;
            }
            base.OnPropertyChanging(propertyName);

        }
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Subscribes to the new command and sets Opacity from it; later it changes when the
            // command raises CanExecuteChanged.
            if (propertyName == nameof(Command))
            {
                if (Command != null)
                {
                    Command.CanExecuteChanged += Command_CanExecuteChanged;
                    Command_CanExecuteChanged(Command, EventArgs.Empty);
                }
            }
            base.OnPropertyChanged(propertyName);
        }

        private void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            // Command is non-null here, because the handler is only attached to a non-null Command
            // and is removed before that command is replaced.
            if (Command.CanExecute(CommandParameter))
            {
                Opacity = 1;
            }
            else
            {
                Opacity = .5;
            }
        }
    }
}
