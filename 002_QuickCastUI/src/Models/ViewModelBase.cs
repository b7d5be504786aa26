/*
 * Base for bindable models: SetProperty stores a value and raises PropertyChanged under the
 * calling property's name only when object.Equals sees a change, returning whether it did; LT
 * fetches localized text by key from LanguageT.
 */
using QuickCastUI.Localization;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;

namespace QuickCastUI.Models
{
    //基础
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] String propertyName = null)
        {
            if (object.Equals(storage, value)) return false;

            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string LT(string key)
        {
            return LanguageT.Instance.GetString(key);
        }
    }
}
