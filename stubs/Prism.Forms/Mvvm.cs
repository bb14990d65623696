// Stand-in for Prism (Prism.Mvvm: BindableBase, ViewModelLocator), written from the app's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]

namespace Prism.Mvvm
{
    /// <summary>Base of the view models: raises PropertyChanged when a property really changes.</summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }
    }

    /// <summary>
    /// Setting AutowireViewModel to true on a page creates its view model at once and makes it the
    /// page's BindingContext, so the page's own code can read it right after InitializeComponent.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        static readonly Dictionary<Type, Type> viewModels = new Dictionary<Type, Type>();

        /// <summary>Creates a view model of the given type for the given view; the application sets it to its container.</summary>
        internal static Func<object, Type, object> Factory = (view, type) => Activator.CreateInstance(type);

        internal static void Register(Type viewType, Type viewModelType) => viewModels[viewType] = viewModelType;

        static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue != true)
                return;
            var type = bindable.GetType();
            // Registered pairs first, else the convention X.Views.Name -> X.ViewModels.NameViewModel.
            if (!viewModels.TryGetValue(type, out var viewModelType))
                viewModelType = type.Assembly.GetType(type.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if (viewModelType != null)
                bindable.BindingContext = Factory(bindable, viewModelType);
        }
    }
}
