// Stand-in for Prism (Prism.Services: IPageDialogService, ActionSheetButton), written from the app's callers.
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);

        /// <summary>Shows the buttons' texts and runs the action of the one picked.</summary>
        Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons);
    }

    public interface IActionSheetButton
    {
        string Text { get; }

        bool IsCancel { get; }

        bool IsDestroy { get; }

        void PressButton();
    }

    public class ActionSheetButton : IActionSheetButton
    {
        readonly Action action;

        ActionSheetButton(string text, Action action, bool isCancel)
        {
            Text = text;
            this.action = action;
            IsCancel = isCancel;
        }

        public string Text { get; }

        public bool IsCancel { get; }

        /// <summary>
        /// IsDestroy is fixed at false and no factory makes destroy buttons, so the sheet's destroy
        /// slot stays empty; Prism's CreateDestroyButton makes buttons with it set true.
        /// </summary>
        public bool IsDestroy => false;

        public void PressButton() => action?.Invoke();

        public static IActionSheetButton CreateButton(string text, Action action) => new ActionSheetButton(text, action, false);

        public static IActionSheetButton CreateButton<T>(string text, Action<T> action, T parameter) => new ActionSheetButton(text, () => action(parameter), false);

        public static IActionSheetButton CreateCancelButton(string text, Action action) => new ActionSheetButton(text, action, true);

        public static IActionSheetButton CreateCancelButton<T>(string text, Action<T> action, T parameter) => new ActionSheetButton(text, () => action(parameter), true);
    }

    /// <summary>Shows dialogs through the page on screen (Page.DisplayAlert / DisplayActionSheet).</summary>
    public class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => PageNavigationService.CurrentPage().DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => PageNavigationService.CurrentPage().DisplayAlert(title, message, acceptButton, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
            => PageNavigationService.CurrentPage().DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);

        public async Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons)
        {
            var cancel = buttons.FirstOrDefault(b => b != null && b.IsCancel);
            var destroy = buttons.FirstOrDefault(b => b != null && b.IsDestroy);
            var others = buttons.Where(b => b != null && !b.IsCancel && !b.IsDestroy).ToArray();
            var picked = await DisplayActionSheetAsync(title, cancel?.Text, destroy?.Text, others.Select(b => b.Text).ToArray());
            buttons.FirstOrDefault(b => b != null && b.Text == picked)?.PressButton();
        }
    }
}
