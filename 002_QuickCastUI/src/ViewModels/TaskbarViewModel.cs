/*
 * Backs window commands that show, hide or exit the application and open the update dialog. The
 * constructor reads the executable's file version and immediately posts an update query
 * synchronously; AppUpdate becomes Visible when a non-empty reply is not a code-0 result. The
 * update command shows UpdateDlg modally and then clears the shell window's overlay through that
 * window's view model.
 */
using Prism.Commands;
using Prism.Mvvm;
using QuickCastUI.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using ZenleZo.Tools.Utils;

namespace QuickCastUI.ViewModels
{
    public class TaskbarViewModel : QuickCastUI.Models.ViewModelBase
    {

        private DelegateCommand mShowWindowCommand;
        private DelegateCommand mHideWindowCommand;
        private DelegateCommand mExitApplicationCommand;
        private DelegateCommand mUpdateCommand;

        private FileVersionInfo version = null;
        private Visibility mAppUpdate = Visibility.Collapsed;

        public TaskbarViewModel()
        {
            // The version must be read here before CheckUpdate runs, because CheckUpdate uses its
            // build part.
            version = FileVersionInfo.GetVersionInfo(Utility.EXE_FULL_NAME);
            CheckUpdate();
        }

        private void CheckUpdate()
        {
            try
            {
                //1 发送升级请求构建请求
                string packageName = Utility.GetConfigString("update_package", "QKCast_Win");
                int version_code = version.FileBuildPart;
                // The version and package name go both into the query string and into the JSON
                // body, and sn is left empty.
                string url = string.Format("{0}?version={1}&packageName={2}&sn=", Views.UpdateDlg.UrlPatch, version_code, packageName);
                string signature = DateTime.Now.ToString("yyyyMMdd") + "galrora" + packageName;
                signature = "YOUR_UPDATE_SIGNATURE";
                string content_type = "application/json;Charset=utf-8";

                Dictionary<string, object> temp = new Dictionary<string, object>();
                temp["packageName"] = packageName;
                temp["version"] = version_code;
                var paramJson = JsonHelper.ToJson(temp);
                string upResJson = Utility.PostHttpForm(url, paramJson, signature, content_type);
                LogHelper.Debug("response: " + upResJson);
                // An empty or whitespace reply leaves AppUpdate collapsed.
                if (string.IsNullOrWhiteSpace(upResJson))
                {
                    return;
                }
                var svr_res = JsonHelper.FromJson<Views.UpdateDlg.SvrHttpRes>(upResJson);
                // Code 0 means no update. Any other code, or a reply that deserializes to null,
                // shows the update marker; for example, a reply of {"code":1} makes AppUpdate
                // Visible.
                if (svr_res != null && svr_res.code == 0)
                {
                    return;
                }
                AppUpdate = Visibility.Visible;

            }
            catch (Exception ex)
            {
                // Any failure is only logged and the marker stays collapsed, so the constructor
                // does not fail because of the update check.
                LogHelper.Debug(ex.Message);
                return;
            }
        }

        public Visibility AppUpdate
        {
            get { return mAppUpdate; }
            set { SetProperty(ref mAppUpdate, value); }
        }


        public DelegateCommand ShowWindowCommand => mShowWindowCommand ?? (mShowWindowCommand = new DelegateCommand(ShowWindowCommandExec));
        private void ShowWindowCommandExec()
        {
            Application.Current.MainWindow.Show();
            // The window is shown first so that a window hidden while minimized is restored, and
            // Activate then brings it to the front.
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            Application.Current.MainWindow.Activate();
        }


        public DelegateCommand HideWindowCommand => mHideWindowCommand ?? (mHideWindowCommand = new DelegateCommand(HideWindowCommandExec));
        private void HideWindowCommandExec()
        {
            // Hiding and minimizing are the two steps that ShowWindowCommandExec reverses.
            Application.Current.MainWindow.Hide();
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        public DelegateCommand ExitApplicationCommand => mExitApplicationCommand ?? (mExitApplicationCommand = new DelegateCommand(ExitApplicationCommandExec));
        private void ExitApplicationCommandExec()
        {
            // Ends the application directly, without publishing the shell's close-request event.
            Application.Current.Shutdown();
        }

        public DelegateCommand UpdateCommand => mUpdateCommand ?? (mUpdateCommand = new DelegateCommand(UpdateCommandExec));
        private void UpdateCommandExec()
        {
            UpdateDlg dlg = new UpdateDlg();
            // ShowDialog blocks until the dialog closes, so the overlay is cleared only
            // afterwards.
            dlg.ShowDialog();
            // This is a direct cast, so a DataContext of another type throws; the null-conditional
            // below only covers a null DataContext.
            ShellWindowViewModel vm = (ShellWindowViewModel)Application.Current.MainWindow.DataContext;
            vm?.SetMantleShow(Visibility.Collapsed);
        }
    }
}
