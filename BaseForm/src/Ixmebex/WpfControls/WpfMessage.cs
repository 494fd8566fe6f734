/*
 * Shows a message in a small skinned modal dialog and waits for the user's answer. The style
 * chooses the buttons: OK alone, OK and Cancel, or Yes and No; the screens name these three in
 * several ways. The result is true for OK or Yes and false for Cancel, No or closing the dialog.
 * Enter answers with the first button and Escape with the second. The dialog is owned by the given
 * window when that window is on screen, and is centred on it when asked to, else on the screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Ixmebex.WpfControls
{
    public enum WpfMessageBoxStyle
    {
        OK,
        Ok = OK,
        OKOnly = OK,
        OK_ONLY = OK,
        eOk = OK,
        MessageBoxOk = OK,
        Info = OK,
        Alert = OK,
        Warning = OK,
        WarningOKOnly = OK,
        RTV = OK,

        OKCancel,
        CancelOK = OKCancel,
        AcceptCancel = OKCancel,
        eOkCancel = OKCancel,
        MSGBOX_OKCANCEL = OKCancel,

        YesNo,
        QuestionYesNo = YesNo
    }

    public static class WpfMessage
    {
        public static bool ShowDialog(string sMessage, WpfMessageBoxStyle eStyle, Window owner = null, bool bCentreOnOwner = false)
        {
            bool bResult = false;

            Window dialog = new Window();
            dialog.SizeToContent = SizeToContent.WidthAndHeight;
            dialog.ResizeMode = ResizeMode.NoResize;
            dialog.WindowStyle = WindowStyle.ToolWindow;
            dialog.ShowInTaskbar = false;
            dialog.Background = WpfSkin.Background;
            dialog.Foreground = WpfSkin.Foreground;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (owner != null && new WindowInteropHelper(owner).Handle != IntPtr.Zero)
            {
                dialog.Owner = owner;
                dialog.Title = owner.Title;
                if (bCentreOnOwner)
                {
                    dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
            }

            TextBlock message = new TextBlock();
            message.Text = sMessage;
            message.TextWrapping = TextWrapping.Wrap;
            message.MaxWidth = 500;
            message.Margin = new Thickness(0, 0, 0, 12);

            string sAccept = eStyle == WpfMessageBoxStyle.YesNo ? "Yes" : "OK";
            string sReject = eStyle == WpfMessageBoxStyle.YesNo ? "No" : eStyle == WpfMessageBoxStyle.OKCancel ? "Cancel" : null;

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;

            WpfStandardButton acceptButton = new WpfStandardButton { Text = sAccept, MinWidth = 80 };
            acceptButton.Click += delegate { bResult = true; dialog.Close(); };
            buttons.Children.Add(acceptButton);

            if (sReject != null)
            {
                WpfStandardButton rejectButton = new WpfStandardButton { Text = sReject, MinWidth = 80, Margin = new Thickness(8, 0, 0, 0) };
                rejectButton.Click += delegate { dialog.Close(); };
                buttons.Children.Add(rejectButton);
            }

            StackPanel content = new StackPanel();
            content.Margin = new Thickness(12);
            content.Children.Add(message);
            content.Children.Add(buttons);
            dialog.Content = content;

            dialog.PreviewKeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Enter)
                {
                    bResult = true;
                    dialog.Close();
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape)
                {
                    dialog.Close();
                    e.Handled = true;
                }
            };
            dialog.Loaded += delegate { acceptButton.Focus(); };

            dialog.ShowDialog();
            return bResult;
        }
    }
}
