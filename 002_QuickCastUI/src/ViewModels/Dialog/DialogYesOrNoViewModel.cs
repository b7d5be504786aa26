/*
 * Backs a yes/no confirmation dialog shown through the Prism dialog service. The caller supplies
 * the text under the key "message". A button runs the close command with "true" or "false", and
 * the choice goes back to the caller as a ButtonResult through RequestClose, which the dialog
 * service listens to.
 */
using QuickCastUI.Models;
using System;
using Prism.Commands;
using Prism.Services.Dialogs;
using System.Windows;
using IContainerRegistry = Prism.Ioc.IContainerRegistry;
using Prism.Events;

namespace QuickCastUI.ViewModels.Dialog
{
    public class DialogYesOrNoViewModel : ViewModelBase, IDialogAware
    {
        DelegateCommand<string> mCloseDialogCommand;
        public DelegateCommand<string> CloseDialogCommand =>
            mCloseDialogCommand ?? (mCloseDialogCommand = new DelegateCommand<string>(ExecuteCloseDialogCommand));

        /// <summary>
        /// Matching ignores case: "True" gives Yes and "FALSE" gives No. Null or any other text
        /// gives None, and that still closes the dialog.
        /// </summary>
        void ExecuteCloseDialogCommand(string parameter)
        {
            ButtonResult result = ButtonResult.None;
            if (parameter?.ToLower() == "true")
                result = ButtonResult.Yes;
            else if (parameter?.ToLower() == "false")
                result = ButtonResult.No;

            RaiseRequestClose(new DialogResult(result));

        }



        #region 属性



        private string _message;
        /// <summary>
        /// 获取或设置显示内容
        /// </summary>
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// The title keeps this default, because OnDialogOpened reads only the message from the
        /// parameters.
        /// </summary>
        private string _title = "Notification";
        /// <summary>
        /// 获取或设置标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        #endregion
        #region IDialogAware 实现

        /// <summary>
        /// 对话框请求关闭事件
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// 对话框协助对象是否允许被关闭
        /// </summary>
        /// <returns></returns>
        public bool CanCloseDialog()
        {
            return true;
        }

        /// <summary>
        /// 对话框被关闭前
        /// </summary>
        public void OnDialogClosed()
        {

        }

        /// <summary>
        /// 当对话框打开后
        /// </summary>
        /// <param name="parameters">对话框参数</param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Callers must pass the text under the key "message". It is read once, when the dialog
            // opens, and is not refreshed afterwards.
            Message = parameters.GetValue<string>("message");
        }


        /// <summary>
        /// 请求关闭对话框
        /// </summary>
        /// <param name="dialogResult">对话框返回值</param>
        public virtual void RaiseRequestClose(IDialogResult dialogResult)
        {
            // With no subscriber this call does nothing, and the dialog stays open.
            RequestClose?.Invoke(dialogResult);
        }
        #endregion

    }
}
