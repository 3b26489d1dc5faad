/*
 * Starts the Windows Forms application only when no other process with the same name is running
 * and a named mutex keyed on the product name is newly created. Otherwise it exits silently or
 * shows a warning. Command-line arguments are passed on to the GardeRen form, and the mutex is
 * released after the message loop ends.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace GardeRen
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Mutex _mutex = null;
            bool _MutexErg = false;

            System.Diagnostics.Process thisProc = System.Diagnostics.Process.GetCurrentProcess();
            System.Diagnostics.Process[] arrProcesses = System.Diagnostics.Process.GetProcessesByName(thisProc.ProcessName);

            // The returned array includes the current process, so two or more entries mean another
            // instance exists; this path returns without a message.
            if (arrProcesses != null && arrProcesses.Length > 1)
            {
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // eine Mutex Instanz
                //parameter für Mutex: systemweit, Anwendung, (ergebnis)
                _mutex = new Mutex(true, Application.ProductName, out _MutexErg);   

                // A true result means this call created the mutex and, because initiallyOwned was
                // true, this thread owns it.
                if (_MutexErg != false)
                {
                    Application.Run(new GardeRen(args));
                }
                else
                {
                    MessageBox.Show(Application.ProductName + " läuft bereits!", "Info",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            finally
            {
                if (_mutex != null)
                {
                    // ReleaseMutex is only valid for the owning thread, so an unowned mutex is not
                    // released.
                    if (_MutexErg != false)
                    {
                        _mutex.ReleaseMutex();
                    }
                }
            }
        }
    }
}
