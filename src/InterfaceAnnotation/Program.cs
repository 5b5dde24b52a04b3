/*
 * Starts the tagging window on an STA thread, as Windows Forms dialogs need, after pairing it with
 * its controller.
 */
using System;
using System.Windows.Forms;
using InterfaceAnnotation.Control;

namespace InterfaceAnnotation
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            FormAnnotation form = new FormAnnotation();
            new InterfaceAnnotationAppLogic(form);
            Application.Run(form);
        }
    }
}
