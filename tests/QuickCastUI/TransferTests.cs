/*
 * Reaches FileTransferHelper by name through reflection, calls its native-facing callbacks
 * directly and checks what its events deliver: state and progress parsed from JSON with their
 * codes mapped to enums, and an incoming request passed on as is. Each callback gets a pointer to
 * an unmanaged ANSI copy of the JSON, which is freed after the call returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using QuickCastUI.FileTransfer;
using Xunit;

namespace Tests.QuickCastUI
{
    // FileTransferHelper's constructor creates the native library's instance: the helper is made
    // without it, and its callbacks are given the JSON as the library hands it, an ANSI string.
    public class TransferTests
    {
        /// <summary>
        /// Copies the JSON to unmanaged memory, invokes the named public callback with the pointer
        /// and requires it to return 0; the finally block frees the memory even when the callback
        /// or the assert throws.
        /// </summary>
        static void Callback(object helper, string name, string json)
        {
            IntPtr structInfo = Marshal.StringToHGlobalAnsi(json);
            try
            {
                Assert.Equal(0, helper.GetType().GetMethod(name).Invoke(helper, new object[] { structInfo }));
            }
            finally
            {
                Marshal.FreeHGlobal(structInfo);
            }
        }

        [Fact]
        public void StateAndProgressCallbacksDeliverTheParsedValues()
        {
            var type = typeof(FileTransferState).Assembly.GetType("QuickCastUI.Utils.FileTransferHelper");
            // GetUninitializedObject skips the constructor, so no native instance is made and
            // every field starts at its default.
            object helper = RuntimeHelpers.GetUninitializedObject(type);
            FileTransferState state = default;
            FileTransferProgress progress = default;
            type.GetEvent("eventFTState").AddEventHandler(helper, new Action<FileTransferState>(s => state = s));
            type.GetEvent("eventFTProgress").AddEventHandler(helper, new Action<FileTransferProgress>(p => progress = p));

            // Status 99 must come out as TaskState.InError and errorCode 1 as
            // ErrorCode.NetworkError; hashCodeCheckStat is given but not checked.
            Callback(helper, "CallbackState", "{\"taskId\":\"t1\",\"stat\":99,\"errorCode\":1,\"type\":0,\"hashCodeCheckStat\":3}");
            Callback(helper, "CallbackProgress", "{\"taskId\":\"t1\",\"progress\":40,\"transferLength\":3145728,\"transferRate\":1048576,\"type\":0}");

            Assert.Equal("t1", state.taskId);
            Assert.Equal(TaskState.InError, state.stat);
            Assert.Equal(ErrorCode.NetworkError, state.errorCode);
            Assert.Equal(("t1", 40), (progress.taskId, progress.progress));
            // transferLength is 3 MiB in bytes; the transfer rate is parsed but not asserted.
            Assert.Equal(3145728, progress.transferLength);
        }

        [Fact]
        public void RequestCallbackHandsTheRequestOnUnanswered()
        {
            // the page answers it once the user has chosen; an answer here would reach the library
            var type = typeof(FileTransferState).Assembly.GetType("QuickCastUI.Utils.FileTransferHelper");
            object helper = RuntimeHelpers.GetUninitializedObject(type);
            FileTransferRequestInfo request = default;
            type.GetEvent("eventFTRequest").AddEventHandler(helper, new Action<FileTransferRequestInfo>(r => request = r));

            Callback(helper, "CallbackRequest", "{\"taskId\":\"t2\",\"senderIp\":\"192.0.2.7\",\"senderDeviceName\":\"Board\"}");

            Assert.Equal(("t2", "192.0.2.7", "Board"), (request.taskId, request.senderIp, request.senderDeviceName));
        }
    }
}
