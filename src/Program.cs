/*
 * Shows a PropertyControl alone in a window with an OK button (确定) below it. The first
 * command-line argument, if given, becomes its FileName, values load when the form loads, and the
 * button, also pressed by Enter, calls SetOnApply before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CyreRel
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            PropertyControl propertyControl = new PropertyControl();
            if (args.Length > 0)
                propertyControl.FileName = args[0];
            Button buttonOK = new Button();
            buttonOK.Text = "确定";
            // The button sits 78 pixels left of the control's right edge, inside the 35-pixel
            // strip the form adds under the control.
            buttonOK.Location = new Point(propertyControl.Width - 78, propertyControl.Height + 6);
            Form form = new Form();
            form.Text = "属性";
            form.ClientSize = new Size(propertyControl.Width, propertyControl.Height + 35);
            form.Controls.Add(propertyControl);
            form.Controls.Add(buttonOK);
            form.AcceptButton = buttonOK;
            form.Load += delegate(object sender, EventArgs e) { propertyControl.LoadInitialValue(); };
            buttonOK.Click += delegate(object sender, EventArgs e)
            {
                propertyControl.SetOnApply();
                form.Close();
            };
            Application.Run(form);
        }
    }
}
