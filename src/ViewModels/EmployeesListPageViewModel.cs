/*
 * Lists employees, each wrapped in a CommandableEmployee whose six commands point back to methods
 * here. Filtering sets each item's Filtered flag in place rather than building a new sequence.
 * Selection toggles when the same employee is tapped again. Call, email and share use
 * Xamarin.Essentials, and share writes a vCard file first. Delete asks for confirmation, calls the
 * server and drops the entry. The list is reloaded when navigation brings forceReload set to true,
 * as EditEmployeePage does after a save.
 */
namespace FENNORIX.ViewModels
{
    using MixERP.Net.VCards.Serializer;

    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;

    using Xamarin.Essentials;

    using FENNORIX.Localizations;
    using FENNORIX.Model;
    using FENNORIX.ServerComm;

    public class EmployeesListPageViewModel : ViewModelBase
    {
        private IEnumerable<CommandableEmployee> _availableEmployees;
        public IEnumerable<CommandableEmployee> AvailableEmployees
        {
            get => _availableEmployees;
            set => SetProperty(ref _availableEmployees, value);
        }

        /// <summary>
        /// Every change clears FilterText, so opening or closing the search resets all items to
        /// Filtered true.
        /// </summary>
        private bool _showFilter;
        public bool ShowFilter
        {
            get => _showFilter;
            set
            {
                SetProperty(ref _showFilter, value);
                FilterText = "";
            }
        }

        private string _filterText;
        public string FilterText
        {
            get => _filterText;
            set
            {
                SetProperty(ref _filterText, value);
                FilterAction();
            }
        }

        /// <summary>
        /// An item stays visible when the filter is blank or when the filter text appears in its
        /// Name, Surname or EntityName. MakeComparable is applied to both sides before comparing. A
        /// match in any one of the three fields is enough.
        /// </summary>
        private void FilterAction()
        {
            if (AvailableEmployees == null)
                return;

            var emptyText = string.IsNullOrWhiteSpace(FilterText);

            foreach (var el in AvailableEmployees)
            {
                el.Filtered = emptyText ||
                    el.Target.Name.MakeComparable().Contains(FilterText.MakeComparable()) ||
                    el.Target.Surname.MakeComparable().Contains(FilterText.MakeComparable()) ||
                    el.Target.EntityName.MakeComparable().Contains(FilterText.MakeComparable());
            }
        }

        private Employee _selectedEmployee;
        public Employee SelectedEmployee
        {
            get => _selectedEmployee;
            set => SetProperty(ref _selectedEmployee, value);
        }

        public DelegateCommand AddEmployee { get; set; }
        public DelegateCommand OpenSearchCommand { get; set; }

        public EmployeesListPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.employeesList.ToUpper();

            AddEmployee = new DelegateCommand(AddEmployeeAction);
            OpenSearchCommand = new DelegateCommand(() => ShowFilter = !ShowFilter);
        }

        private async void AddEmployeeAction()
        {
            await NonRepeatableNavigateAsync("EditEmployeePage");
        }

        /// <summary>
        /// Tapping the selected employee again clears the selection, and tapping another one
        /// switches to it. UpdateSelected then pushes the result into every item.
        /// </summary>
        private void SelectEmployeeAction(Employee employee)
        {
            if (SelectedEmployee != employee)
                SelectedEmployee = employee;
            else
                SelectedEmployee = null;
            UpdateSelected();
        }

        /// <summary>
        /// Employees with a blank phone number are ignored. Otherwise the platform dialer opens
        /// with the number.
        /// </summary>
        private void CallEmployeeAction(Employee employee)
        {
            if (string.IsNullOrWhiteSpace(employee.PhoneNumber))
                return;
            PhoneDialer.Open(employee.PhoneNumber);
        }

        private async void EmailEmployeeAction(Employee employee)
        {
            if (string.IsNullOrWhiteSpace(employee.Email))
                return;
            // Only the recipient is set. Subject and body are empty.
            // A phone with no e-mail account can't compose; the tap then does nothing.
            try { await Email.ComposeAsync("", "", new string[] { employee.Email }); }
            catch (FeatureNotSupportedException) { }
        }

        /// <summary>
        /// The file name is the name and surname joined by a dot, with invalid file-name characters
        /// replaced by '_'. The vCard text is written into the cache directory, replacing any file
        /// with the same name, and the share sheet then offers that file.
        /// </summary>
        private async void ShareEmployeeAction(Employee employee)
        {
            var fileName = $"{(employee.Name + "." + employee.Surname).MakeValidFileName('_')}.vcf";
            var filePath = Path.Combine(FileSystem.CacheDirectory, fileName);

            var fileContents = VCardSerializer.Serialize(employee.ToVCard());
            File.WriteAllText(filePath, fileContents);

            await Share.RequestAsync(new ShareFileRequest
            {
                Title = employee.Name + " " + employee.Surname,
                File = new ShareFile(filePath)
            });
        }

        private async void DetailEmployeeAction(Employee employee)
        {
            var p = new NavigationParameters();
            p.Add("employee", employee);
            await NonRepeatableNavigateAsync("EditEmployeePage", p);
        }

        /// <summary>
        /// Loading is set before the confirmation dialog, so it stays on while the dialog is open.
        /// Cancelling just clears it.
        /// </summary>
        private async void DeleteEmployeeAction(Employee employee)
        {
            Loading = true;

            if (await DialogService.DisplayAlertAsync(AppResources.delete, AppResources.employeeDeleteConfirmMessage, AppResources.delete, AppResources.popupCancel))
            {
                var res = await ServerManager.DeleteEmployeeAsync(employee.Id);
                if (res.Status == ServerStatus.OK)
                {
                    // Where is lazy, so AvailableEmployees becomes a deferred query over the
                    // previous sequence. FilterAction then applies the current filter again.
                    AvailableEmployees = AvailableEmployees.Where(ce => ce.Target.Id != employee.Id);
                    FilterAction();
                }
                else
                {
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                }
            }

            Loading = false;
        }

        /// <summary>
        /// Marks the item whose Target equals SelectedEmployee and unmarks all others.
        /// </summary>
        private void UpdateSelected()
        {
            foreach (var c in AvailableEmployees)
                c.Selected = c.Target == SelectedEmployee;
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // Null parameters count as no reload. A loaded list is kept unless forceReload is
            // true.
            bool forceReload = parameters == null ? false : parameters.GetValue<bool>("forceReload");

            if (AvailableEmployees != null && !forceReload)
                return;

            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            bool forceReload = parameters?.GetValue<bool>("forceReload") ?? false;

            if (AvailableEmployees != null && !forceReload)
                return;

            Loading = true;

            var res = await ServerManager.GetEmployeesAsync();
            if (res.Status == ServerStatus.OK)
            {
                // The six actions are passed in the order the CommandableEmployee constructor
                // takes them: select, detail, call, email, share, delete.
                AvailableEmployees = res.Response.ConvertAll(e => new CommandableEmployee(e, SelectEmployeeAction, DetailEmployeeAction, CallEmployeeAction, EmailEmployeeAction, ShareEmployeeAction, DeleteEmployeeAction));
                FilterAction();
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }

            Loading = false;
        }
    }

    /// <summary>
    /// A list item wrapper. Selected and Filtered raise PropertyChanged only when their value
    /// actually changes, and Filtered starts as true so items show before any filter runs.
    /// </summary>
    public class CommandableEmployee : INotifyPropertyChanged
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

        public Employee Target { get; set; }

        public DelegateCommand<Employee> SelectCommand { get; set; }
        public DelegateCommand<Employee> CallCommand { get; set; }
        public DelegateCommand<Employee> EmailCommand { get; set; }
        public DelegateCommand<Employee> ShareCommand { get; set; }
        public DelegateCommand<Employee> DetailCommand { get; set; }
        public DelegateCommand<Employee> DeleteCommand { get; set; }

        public CommandableEmployee(Employee target, Action<Employee> selectAction, Action<Employee> detailAction, Action<Employee> callAction, Action<Employee> emailAction, Action<Employee> shareAction, Action<Employee> deleteAction)
        {
            Selected = false;
            Target = target;
            // The Employee each action receives is the command parameter supplied when the command
            // executes, not Target.
            SelectCommand = new DelegateCommand<Employee>(selectAction);
            DetailCommand = new DelegateCommand<Employee>(detailAction);
            CallCommand = new DelegateCommand<Employee>(callAction);
            EmailCommand = new DelegateCommand<Employee>(emailAction);
            ShareCommand = new DelegateCommand<Employee>(shareAction);
            DeleteCommand = new DelegateCommand<Employee>(deleteAction);
        }

        /// <summary>
        /// CallerMemberName fills in the name of the property whose setter calls this method.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string Name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
