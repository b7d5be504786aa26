using System.Linq;
using System.Text;
using QuickCastUI.FileTransfer;
using Xunit;
using ZenleZo.Tools.Utils;

namespace Tests.QuickCastUI
{
    // FileTransferHelper and TaskModel need the native library and WPF; these tests read the
    // library's JSON payloads as the callbacks and TaskModel read them.
    public class TransferTests
    {
        [Fact]
        public void StateCallback_ReadsStatesAndErrorCodesByNumber()
        {
            var state = JsonHelper.FromJson<FileTransferState>("{\"taskId\":\"t1\",\"stat\":99,\"errorCode\":1,\"type\":0,\"hashCodeCheckStat\":3}");
            Assert.Equal("t1", state.taskId);
            Assert.Equal(TaskState.InError, state.stat);
            Assert.Equal(ErrorCode.NetworkError, state.errorCode);
            Assert.Equal(TaskType.sender, state.type);

            state = JsonHelper.FromJson<FileTransferState>("{\"taskId\":\"t1\",\"stat\":11,\"errorCode\":-2}");
            Assert.Equal(TaskState.RemoteInError, state.stat);
            Assert.Equal(ErrorCode.NoError, state.errorCode);

            var progress = JsonHelper.FromJson<FileTransferProgress>("{\"taskId\":\"t1\",\"progress\":40,\"transferLength\":3145728,\"transferRate\":1048576,\"type\":0}");
            Assert.Equal(40, progress.progress);
            Assert.Equal(3145728, progress.transferLength);
        }

        [Fact]
        public void GetTaskBuffer_NulPadded_GivesTheRequestedFiles()
        {
            // GetTask writes the task JSON into a 1 MB buffer that TaskModel reads as ASCII.
            byte[] buffer = new byte[1024 * 1024];
            Encoding.ASCII.GetBytes("{\"stat\":1,\"requestInfo\":{\"taskId\":\"t1\",\"senderIp\":\"192.168.1.5\",\"transferType\":0," +
                "\"fileList\":[{\"name\":\"a.txt\",\"size\":1024},{\"name\":\"b.mp4\",\"size\":2048}]}}").CopyTo(buffer, 0);

            var task = JsonHelper.FromJson<FileTransferTask>(Encoding.ASCII.GetString(buffer));
            Assert.Equal(TaskState.CheckLocalFileInfo, task.stat);
            Assert.Equal("t1", task.requestInfo.taskId);
            Assert.Equal(3072, task.requestInfo.fileList.Sum(f => f.size));
        }
    }
}
