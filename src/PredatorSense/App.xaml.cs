/*
 * The program's start: loads the shared dictionaries, shows the splash and, unless the user quit
 * it, opens the main window for the model that the splash detected.
 */
using System.Windows;

namespace PredatorSense
{
    public partial class App : Application
    {
        public enum PREDATOR_MODULE { Other, Viper }

        /// <summary>
        /// True until a main window has finished loading; its handlers skip their work until then.
        /// </summary>
        public static bool initial_flag = true;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            PredatorSense.Startup.Load();

            Loading loading = new Loading();
            loading.ShowDialog();
            if (loading.loadingQuit)
            {
                Shutdown();
                return;
            }

            // The main window for the detected model; closing it ends the program.
            if (loading._predator_module == PREDATOR_MODULE.Viper)
                MainWindow = new Viper_MainWindow();
            else
                MainWindow = new HotKeyUI();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }
    }
}
