using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// A view model that tells its bindings when a property changed.
    /// </summary>
    public abstract class SimpleViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the bindings that a property changed; an empty name means every property.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged for the property the expression names.
        /// </summary>
        /// <returns>false when the value was the same and nothing changed</returns>
        protected bool SetPropertyValue<T>(ref T field, T value, Expression<Func<T>> property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
            return true;
        }
    }
}
