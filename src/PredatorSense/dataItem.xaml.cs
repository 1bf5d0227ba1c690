/*
 * One step of a macro in the macro list: a key press ("down"), a key release ("up") or a delay
 * ("delay", in milliseconds). The row shows its state and label, and a delete button while it is
 * selected. A delay row is edited by double-clicking it: the row asks its window, through
 * ExecuteMethod with deleteFunc false, to put an editable row (built with dataItem(int)) in its
 * place; that row takes the new time and reports it through ExecuteMethod_callBackreWrite.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PredatorSense
{
    public partial class dataItem : UserControl
    {
        /// <summary>Raised to remove the row (deleteFunc true) or to edit its delay (false).</summary>
        public EventHandler ExecuteMethod;
        /// <summary>Raised by an editable delay row once its new time is in.</summary>
        public EventHandler ExecuteMethod_callBackreWrite;
        public bool deleteFunc;
        public string oldValue;

        private string virsualKey = string.Empty;
        private dataItem deleteTag;

        public dataItem()
        {
            InitializeComponent();
        }

        /// <summary>An editable delay row: its time is typed into keyin.</summary>
        public dataItem(int delayEdit) : this()
        {
            setState("delay", string.Empty, string.Empty);
            label.Visibility = Visibility.Collapsed;
            keyin.Visibility = Visibility.Visible;
        }

        public void setState(string state, string label, string vk)
        {
            dataState.Tag = state;
            dataState.Text = state == "down" ? "↓" : state == "up" ? "↑" : "⏱";
            this.label.Text = state == "delay" ? label + " ms" : label;
            virsualKey = vk;
        }

        public void setDeleteBTag(dataItem item)
        {
            deleteTag = item;
        }

        public object getTag()
        {
            return deleteTag;
        }

        public string getVirsualKey()
        {
            return virsualKey;
        }

        public void setBackground(byte a, byte r, byte g, byte b)
        {
            row_Grid.Background = new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }

        public void setSelected(bool selected)
        {
            delete_Button.Visibility = selected ? Visibility.Visible : Visibility.Hidden;
        }

        public void showLine()
        {
            dropLine.Visibility = Visibility.Visible;
        }

        public void unshowLine()
        {
            dropLine.Visibility = Visibility.Collapsed;
        }

        private void delete_Button_Click(object sender, RoutedEventArgs e)
        {
            deleteFunc = true;
            ExecuteMethod?.Invoke(this, EventArgs.Empty);
        }

        private void label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2 && (string)dataState.Tag == "delay")
            {
                deleteFunc = false;
                oldValue = virsualKey;
                ExecuteMethod?.Invoke(this, EventArgs.Empty);
            }
        }

        private void keyin_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !uint.TryParse(e.Text, out _);
        }

        private void keyin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Keyboard.ClearFocus();
                commitDelay();
            }
        }

        private void keyin_LostFocus(object sender, RoutedEventArgs e)
        {
            commitDelay();
        }

        /// <summary>Turns the editable row into a delay row of the typed time, or of oldValue.</summary>
        private void commitDelay()
        {
            if (keyin.Visibility != Visibility.Visible)
                return;
            string time = uint.TryParse(keyin.Text, out uint ms) ? ms.ToString() : oldValue;
            setState("delay", time, time);
            keyin.Visibility = Visibility.Collapsed;
            label.Visibility = Visibility.Visible;
            ExecuteMethod_callBackreWrite?.Invoke(this, EventArgs.Empty);
        }
    }
}
