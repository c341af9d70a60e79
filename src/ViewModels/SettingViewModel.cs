/*
 * View model for the settings page that edits a clone of the setting service's configuration and
 * pushes it back only through the save command. The file-picker commands set browser paths by
 * hand. While the view is active, turning on an auto-detect toggle fills AutoDetectedPath through
 * BrowserHelper. Saving applies the edited copy, refreshes serial ports in the NFC reader service,
 * and then persists. Success or the failure message is shown through SaveSettingResult.
 */
using Ookii.Dialogs.Wpf;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using TelbeRia.Abstrac.ViewModels;
using TelbeRia.Models;
using TelbeRia.Services;
using TelbeRia.Strings;





namespace TelbeRia.ViewModels
{
    public class SettingViewModel : ViewModel, IRoutableViewModel, IActivatableViewModel
    {
        public string? UrlPathSegment => "setting";

        public IScreen HostScreen { get; }

        private readonly SettingService settingService;
        private readonly NfcReaderService nfcReaderService;
        [Reactive] public string SaveSettingResult { get; private set; }
        public Configuration Configuration { get; private set; }
        public List<Languages> SupportedLanguages => this.settingService.SupportedLanguages;

        public string SettingFilePath => this.settingService.SettingFilePath;

        public ReactiveCommand<Unit, Unit> EdgeSelectPath { get; private set; }
        public ReactiveCommand<Unit, Unit> FirefoxSelectPath { get; private set; }
        public ReactiveCommand<Unit, Unit> ChromeSelectPath { get; private set; }
        public ReactiveCommand<Unit, Unit> CustomSelectPath { get; private set; }
        public ReactiveCommand<Unit, Unit> SaveSetting { get; private set; }
        public ReactiveCommand<Unit, Unit> AddFilteredDeviceName { get; private set; }
        public ReactiveCommand<DeviceName, Unit> DeleteFilteredDeviceName { get; private set; }



        public ViewModelActivator Activator { get; } = new();

        public override string PageTitle { get; protected set; } = "Setting";

        public SettingViewModel(IScreen? screen = null, SettingService? settingService = null, NfcReaderService? nfcReaderService = null)
        {
            // Any argument left null is resolved from Splat's Locator; the null-forgiving operator
            // means a missing registration is not checked here and leaves the field null.
            HostScreen = screen ?? Locator.Current.GetService<IScreen>()!;
            this.settingService = settingService ?? Locator.Current.GetService<SettingService>()!;
            this.nfcReaderService = nfcReaderService ?? Locator.Current.GetService<NfcReaderService>()!;

            // Edits land on this copy, so they reach the service's own configuration only when
            // SaveSetting calls ApplySetting.
            Configuration = (Configuration)this.settingService.Configuration.Clone();


            // Each select-path command overwrites its path only when the user confirms a file;
            // cancelling the picker leaves the current path unchanged.
            EdgeSelectPath = ReactiveCommand.Create(() =>
            {
                var application = OpenFilePicker();
                if (application is not null) Configuration.EdgeConfig.Path = application;
            });
            FirefoxSelectPath = ReactiveCommand.Create(() =>
            {
                var application = OpenFilePicker();
                if (application is not null) Configuration.FirefoxConfig.Path = application;

            });
            ChromeSelectPath = ReactiveCommand.Create(() =>
            {
                var application = OpenFilePicker();
                if (application is not null) Configuration.ChromeConfig.Path = application;

            });
            CustomSelectPath = ReactiveCommand.Create(() =>
            {
                var application = OpenFilePicker();
                if (application is not null) Configuration.CustomConfig.Path = application;
            });
            // ApplySetting runs first, so the serial-port refresh and the save happen after the
            // service holds the edited values. The success text is set only if all three steps
            // complete; an exception skips it and is delivered through ThrownExceptions.
            SaveSetting = ReactiveCommand.CreateFromTask(async () =>
            {
                this.settingService.ApplySetting(Configuration);
                await this.nfcReaderService.PopulateSerialPort();
                await this.settingService.SaveSetting();
                SaveSettingResult = SettingStrings.Successful;

            });


            // Adds a blank entry for the user to fill in; it joins the clone and is kept only when
            // saved.
            AddFilteredDeviceName = ReactiveCommand.Create(() =>
            {
                Configuration.ShowOnlyDevicesUsingTheseNames.Add(new DeviceName());
            });


            // The command parameter is the entry to remove from the clone's filter list.
            DeleteFilteredDeviceName = ReactiveCommand.Create<DeviceName>(d =>
            {
                Configuration.ShowOnlyDevicesUsingTheseNames.Remove(d);
            });

            this.WhenActivated(d =>
            {

                // Subscribing to ThrownExceptions keeps save errors from reaching ReactiveUI's
                // default handler. The message is marshalled to the dispatcher because the UI
                // displays it, and the subscription ends when the view deactivates.
                SaveSetting.ThrownExceptions.ObserveOnDispatcher().Subscribe(e => SaveSettingResult = e.Message).DisposeWith(d);


                // WhenAnyValue emits the current value on subscription, so if auto-detect is
                // already on when the page activates, detection runs at once, and again each time
                // it is switched on. Switching it off does nothing, and a failed detection keeps
                // the previous AutoDetectedPath.
                this.WhenAnyValue(vm => vm.Configuration.EdgeConfig.AutoDetect)
               .Where(v => v == true)
               .Subscribe((useAutoDetect) =>
               {
                   var path = BrowserHelper.DetectBrowser(Browsers.Edge);
                   if (path is not null) Configuration.EdgeConfig.AutoDetectedPath = path;
               }).DisposeWith(d);

                // Same pattern as Edge, using the Chrome candidate list.
                this.WhenAnyValue(vm => vm.Configuration.ChromeConfig.AutoDetect)
              .Where(v => v == true)
              .Subscribe((useAutoDetect) =>
              {
                  var path = BrowserHelper.DetectBrowser(Browsers.Chrome);
                  if (path is not null) Configuration.ChromeConfig.AutoDetectedPath = path;
              }).DisposeWith(d);

                // Same pattern as Edge, using the Firefox candidate list.
                this.WhenAnyValue(vm => vm.Configuration.FirefoxConfig.AutoDetect)
              .Where(v => v == true)
              .Subscribe((useAutoDetect) =>
              {
                  var path = BrowserHelper.DetectBrowser(Browsers.Firefox);
                  if (path is not null) Configuration.FirefoxConfig.AutoDetectedPath = path;
              }).DisposeWith(d);


            });


        }

        private string? OpenFilePicker()
        {
            var diag = new VistaOpenFileDialog();
            // Limits the picker to .exe files.
            diag.Filter = "Application (*.exe)|*.exe";

            // ShowDialog returns a nullable bool, and only true counts as confirmation; cancelling
            // or closing the dialog falls through to return null.
            if (diag.ShowDialog() == true)
            {
                return diag.FileName;
            }

            return null;

        }

    }


}
