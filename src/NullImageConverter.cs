/*
 * Passes non-null values through and turns null into DependencyProperty.UnsetValue, so the binding
 * target gets its fallback or default value instead of null. Converting back does nothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QuickSearchAddin
{
  public class NullImageConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter,
                CultureInfo culture)
    {
      if (value != null)
        return value;

      return DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter,
                CultureInfo culture)
    {
      return Binding.DoNothing;
    }
  }
}
