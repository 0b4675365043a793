/*
 * Holds static members shared across the program: the language helper, the language
 * XmlDataProvider and the Configuration object the window binds its panels to. Every setBinding
 * overload funnels into the six-argument one, which builds a Binding with an explicit Source, so
 * controls bind to plain objects rather than to their DataContext. The setParam and setSetup
 * helpers parse a control's Name into a Param or Setup value and bind its SelectedValue to that
 * entry's UIValue.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using Norremex.Languages;
using Norremex.GH57.Struct;

namespace Norremex
{
    partial class Global
    {
        /// <summary>
        /// Both stay null until the main window's constructor sets them.
        /// CulturesHelper.ChangeCulture writes xmlDocument's Source, so xmlDocument must be set
        /// first.
        /// </summary>
        public static CulturesHelper CulturesHelper = null;
        public static XmlDataProvider xmlDocument = null;
        public readonly static Configuration Config = new Configuration();

        #region 函式: setBinding 參數綁定函式

        /// <summary>
        /// 綁定參數物件至ui元件
        /// </summary>
        /// <param name="element">ui元件</param>
        /// <param name="dp">綁定屬性</param>
        /// <param name="source">參數物件</param>
        /// <param name="path">參數物件屬性</param>

        public static void setBinding(FrameworkElement element, DependencyProperty dp, object source, string path)
        {
            // BindingMode.Default lets WPF use the target property's own default mode, for example
            // one-way for TextBlock.Text.
            setBinding(element, dp, source, path, BindingMode.Default, null);
        }
        public static void setBinding(FrameworkElement element, DependencyProperty dp, object source, string path, IValueConverter converter)
        {
            setBinding(element, dp, source, path, BindingMode.Default, converter);
        }
        public static void setBinding(FrameworkElement element, DependencyProperty dp, object source, string path, BindingMode mode)
        {
            setBinding(element, dp, source, path, mode, null);
        }
        public static void setBinding(FrameworkElement element, DependencyProperty dp, object source, string path, BindingMode mode, IValueConverter converter)
        {
            // The explicit Source makes the path resolve against the given object, not the
            // element's DataContext.
            Binding binding = new Binding(path)
            {
                Source = source,
                Mode = mode,
                Converter = converter
            };
            element.SetBinding(dp, binding);
        }

        public static void setMultiBinding(FrameworkElement element, DependencyProperty dp, Binding[] binding, BindingMode mode, IMultiValueConverter converter)
        {

            // Mode and converter belong to the MultiBinding, while each child Binding keeps its
            // own Source and path.
            MultiBinding multiBind = new MultiBinding()
            {
                Mode = mode,
                Converter = converter
            };
            for (int i = 0; i < binding.Length; i++)
                multiBind.Bindings.Add(binding[i]);

            element.SetBinding(dp, multiBind);
        }
        #endregion

        public static void setParamListBox(ListBox listBox)
        {
            // The control's Name must match a Param member exactly, because Enum.Parse throws
            // ArgumentException for any other name.
            Property property = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), listBox.Name));
            // SelectedValue follows the entry's UIValue, in the mode that SelectedValue has by
            // default.
            Global.setBinding(listBox, ListBox.SelectedValueProperty, property, "UIValue");
        }

        public static void setParamComboBox(ComboBox comboBox)
        {
            Property property = Informations.GetParamDataProperty((Param)Enum.Parse(typeof(Param), comboBox.Name));
            Global.setBinding(comboBox, ComboBox.SelectedValueProperty, property, "UIValue");
        }

        public static void setSetupListBox(ListBox listBox)
        {
            Property property = Informations.GetSetupDataProperty((Setup)Enum.Parse(typeof(Setup), listBox.Name));
            Global.setBinding(listBox, ListBox.SelectedValueProperty, property, "UIValue");
        }
    }
}
