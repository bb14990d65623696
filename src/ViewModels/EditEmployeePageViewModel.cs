/*
 * Backs a form for adding or editing an employee. OnNavigatingTo picks the mode: an Employee
 * passed under "employee" fills the fields and is kept for the edit call, otherwise the form is in
 * add mode. Save is enabled by CanSend, which is re-checked when an observed property changes.
 * SaveAction sends an edit or an add and on success goes back with forceReload set to true.
 * PickEntity lists the user's elements in an action sheet, and SetEntity stores the choice.
 */
namespace FENNORIX.ViewModels
{
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using System;
    using FENNORIX.Localizations;
    using FENNORIX.Model;
    using FENNORIX.ServerComm;
    using FENNORIX.ServerComm.Data;

    public class EditEmployeePageViewModel : ViewModelBase
    {
        private bool _isEditing;
        public bool IsEditing
        {
            get => _isEditing;
            set => SetProperty(ref _isEditing, value);
        }

        private string _firstName;
        public string FirstName
        {
            get => _firstName;
            set => SetProperty(ref _firstName, value);
        }

        private string _lastName;
        public string LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        private string _role;
        public string Role
        {
            get => _role;
            set => SetProperty(ref _role, value);
        }

        private string _info;
        public string Info
        {
            get => _info;
            set => SetProperty(ref _info, value);
        }

        private string _phone;
        public string Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }


        private string _email;
        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        private string _entityId;
        public string EntityId
        {
            get => _entityId;
            set => SetProperty(ref _entityId, value);
        }

        private string _entityName;
        public string EntityName 
        {
            get => _entityName;
            set => SetProperty(ref _entityName, value);
        }

        public DelegateCommand Save { get; set; }
        public DelegateCommand PickEntity { get; set; }

        /// <summary>
        /// A null value means add mode, a non-null value means edit mode. It is set only in
        /// OnNavigatingTo.
        /// </summary>
        private Employee editingEmployee;

        /// <summary>
        /// Requires first name, last name, entity id and role, plus at least one of phone or email;
        /// Info is optional. For example, a blank phone with email "x" still passes.
        /// </summary>
        private bool CanSend
        {
            get => !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName) && !string.IsNullOrWhiteSpace(EntityId) &&
                ((!string.IsNullOrWhiteSpace(Phone) || !string.IsNullOrWhiteSpace(Email)) && !string.IsNullOrWhiteSpace(Role));
        }

        public EditEmployeePageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            PickEntity = new DelegateCommand(PickEntityAction);

            // ObservesProperty raises CanExecuteChanged when one of these properties changes. Info
            // and EntityName are not observed because CanSend does not read them.
            Save = new DelegateCommand(SaveAction, () => CanSend);
            Save.ObservesProperty(() => FirstName);
            Save.ObservesProperty(() => LastName);
            Save.ObservesProperty(() => Role);
            Save.ObservesProperty(() => Phone);
            Save.ObservesProperty(() => Email);
            Save.ObservesProperty(() => EntityId);
        }

        /// <summary>
        /// Edit mode sends a new Employee that carries the original Id and the current field
        /// values. Add mode sends one without an Id. EntityName is not sent in either case.
        /// </summary>
        private async void SaveAction()
        {
            Loading = true;

            if (!(editingEmployee is null))
            {
                var res = await ServerManager.EditEmployeeAsync(new Employee()
                {
                    Id = editingEmployee.Id,
                    Name = FirstName,
                    Surname = LastName,
                    Email = Email,
                    PhoneNumber = Phone,
                    Info = Info,
                    Description = Role,
                    EntityId = EntityId,
                });
                if (res.Status == ServerStatus.OK)
                {
                    var p = new NavigationParameters();
                    p.Add("forceReload", true);
                    // The list page reads "forceReload" in its navigation handlers and refetches
                    // its employees when it is true.
                    await NavigationService.GoBackAsync(p);
                }
                else
                {
                    // On failure the page stays open and the entered values remain.
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                }
            }
            else
            {
                var res = await ServerManager.AddEmployeeAsync(new Employee()
                {
                    Name = FirstName,
                    Surname = LastName,
                    Email = Email,
                    PhoneNumber = Phone,
                    Info = Info,
                    Description = Role,
                    EntityId = EntityId,
                });

                if (res.Status == ServerStatus.OK)
                {
                    var p = new NavigationParameters();
                    p.Add("forceReload", true);
                    await NavigationService.GoBackAsync(p);
                }
                else
                {
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                }
            }

            Loading = false;
        }

        private async void PickEntityAction()
        {
            Loading = true;

            var res = await ServerManager.GetUserElementsAsync();
            if (res.Status == ServerStatus.OK)
            {
                // The array is one slot longer than the response; the last slot is the cancel
                // button. With two elements the buttons are at 0 and 1 and cancel is at 2.
                var buttons = new IActionSheetButton[res.Response.Count + 1];

                for (int i = 0; i < buttons.Length - 1; i++)
                    buttons[i] = ActionSheetButton.CreateButton(res.Response[i].Title, SetEntity, res.Response[i]);
                // Cancel calls SetEntity with null, which clears the entity, so Save becomes
                // disabled.
                buttons[buttons.Length - 1] = ActionSheetButton.CreateCancelButton<GenericReducedElement>(AppResources.popupCancel, SetEntity, null);

                // Loading stays on until the action sheet is dismissed, because the display is
                // awaited before Loading is cleared.
                await DialogService.DisplayActionSheetAsync(AppResources.employeeEntitySelect, buttons);
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
            }

            Loading = false;
        }

        /// <summary>
        /// A null element clears both the id and the name. Otherwise the numeric Id is stored as a
        /// string next to its title.
        /// </summary>
        private void SetEntity(GenericReducedElement e)
        {
            if (!(e is null))
            {
                EntityId = e.Id.ToString();
                EntityName = e.Title;
            }
            else
            {
                EntityId = null;
                EntityName = null;
            }
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // If the parameter is present but is not an Employee, the code falls through to add
            // mode.
            if (parameters.ContainsKey("employee"))
            {
                var emp = parameters["employee"] as Employee;
                if (!(emp is null))
                {
                    Title = AppResources.employeeEdit.ToUpper();

                    editingEmployee = emp;

                    FirstName = emp.Name;
                    LastName = emp.Surname;
                    Role = emp.Description;
                    Info = emp.Info;
                    Phone = emp.PhoneNumber;
                    Email = emp.Email;
                    EntityId = emp.EntityId;
                    // EntityName is copied only when the employee has a non-blank EntityId.
                    if (!string.IsNullOrWhiteSpace(EntityId))
                        EntityName = emp.EntityName;
                    IsEditing = true;

                    return;
                }
            }

            // Add mode resets the title, the edited employee and IsEditing; the field properties
            // are left as they are.
            Title = AppResources.employeeAdd.ToUpper();
            editingEmployee = null;
            IsEditing = false;
        }
    }
}
