/*
 * Exercises two view models that run without WPF: a toast that closes itself on a timer, and the
 * yes/no dialog used for confirmation questions.
 */
using System;
using System.Threading.Tasks;
using Prism.Services.Dialogs;
using QuickCastUI.Models;
using QuickCastUI.ViewModels.Dialog;
using Xunit;
using ZenleZo.Tools.Models;

namespace Tests.QuickCastUI
{
    // The windows, the tray icon and the shell view model need WPF; these tests reach the logic of
    // the start, shell and close jobs that runs without them.
    public class ShellTests
    {
        /// <summary>
        /// Multi-line question text in the form the dialog receives it, which must come back
        /// unchanged in Message.
        /// </summary>
        const string SwitchQuestion = "是否切换连接？\r\n\r\n此操作将断开当前投屏、遥控和文件传输。";

        [Fact]
        public async Task Toast_ClosesAfterThreeSeconds()
        {
            var toast = new ToastMsgModel { Msg = "请确保与大屏在同一Wi-Fi网络", ToastType = Definition.ToastType.Warning };
            var closed = new TaskCompletionSource<ToastMsgModel>();
            toast.EventClose += m => closed.TrySetResult(m);

            // At two seconds the toast must still be open, and within three more it must close,
            // passing itself to EventClose; together these bracket a close at about three seconds.
            await Task.Delay(2000);
            Assert.False(closed.Task.IsCompleted);
            Assert.Same(toast, await closed.Task.WaitAsync(TimeSpan.FromSeconds(3)));
        }

        [Fact]
        public void CloseQuestion_ShowsMessage_AnswersYesNoNone()
        {
            var dialog = new DialogYesOrNoViewModel();
            dialog.OnDialogOpened(new DialogParameters("message=" + SwitchQuestion));
            Assert.Equal(SwitchQuestion, dialog.Message);

            ButtonResult? answer = null;
            dialog.RequestClose += r => answer = r.Result;
            // The parameter is a string compared without regard to case, as "False" shows: true
            // gives Yes, false gives No, and null gives None.
            dialog.CloseDialogCommand.Execute("true");
            Assert.Equal(ButtonResult.Yes, answer);
            dialog.CloseDialogCommand.Execute("False");
            Assert.Equal(ButtonResult.No, answer);
            dialog.CloseDialogCommand.Execute(null);
            Assert.Equal(ButtonResult.None, answer);
        }
    }
}
