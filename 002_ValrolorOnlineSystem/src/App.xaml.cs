/*
 * Wires up the WPF app at startup. It registers the database context, services, view models and
 * views in one container, then resolves and shows the main window.
 */
using System.Windows;
using DataLayer.Models.Database;
using Microsoft.Extensions.DependencyInjection;
using Valrolor.Services;
using ZalraTro.ViewModels;
using ZalraTro.Views;

namespace ZalraTro
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // BuildServiceProvider does not validate scopes here, and no scope is created. So the
            // scoped AppDbContext comes from the root provider, and every singleton that takes it
            // shares one context for the app's life.
            var services = new ServiceCollection()
                .AddDbContext<AppDbContext>()
                .AddSingleton<CoolingStrategyService>()
                .AddSingleton<CoolingFlowService>()
                .AddSingleton<CoolingStrategyViewModel>()
                .AddSingleton<FlowsBoundViewModel>()
                .AddSingleton<CoolingReportViewModel>()
                .AddSingleton<MainViewModel>()
                .AddSingleton<MainWindow>()
                .AddTransient<CoolingReportView>()
                .BuildServiceProvider();

            services.GetRequiredService<MainWindow>().Show();
        }
    }
}
