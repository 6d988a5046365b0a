using System;
using WorkOrder.ViewModels;

namespace WorkOrder.Services
{
    /// <summary>
    /// Program-wide actions; Exit goes through the main window's ExitCommand, whose interaction stops
    /// the program.
    /// </summary>
    public class AppService
    {
        private readonly MainWindowViewModel _mainWindow;

        public AppService(MainWindowViewModel mainWindow) => _mainWindow = mainWindow;

        public void Exit() => _mainWindow.ExitCommand.Execute().Subscribe();
    }
}
