using Prism.Events;

namespace QuickCastUI.Models
{
    /// <summary>
    /// 消息提示
    /// </summary>
    public class MsgShowEvent : PubSubEvent<string> { }

    /// <summary>
    /// 设备的功能状态改变
    /// </summary>
    public class fundev_status_change : PubSubEvent<ZenleZo.Model.FunctionDeviceStatusChangeMsg> { }

    /// <summary>
    /// 主设备返回例如设置自己的设备名
    /// </summary>
    public class local_physical_device_info : PubSubEvent<ZenleZo.Model.BeToPhysicalDevice> { }

    /// <summary>
    /// 退出程序
    /// </summary>
    public class exit_app : PubSubEvent<ZenleZo.Model.AppExitMsg> { }


    /// <summary>
    /// 窗口的位置状态改变指示
    /// 0正常 =1最小化|=2最大化
    /// </summary>
    public class WindowsStateChangeRequestEvent : PubSubEvent<int> { }


    /// <summary>
    /// 文件传输部分
    /// </summary>
    public class SendFile :PubSubEvent<SendFileEventModel> { }   //选择文件开始传输文件（客户端同理）

    /// <summary>
    /// Carries no payload, so subscribers learn only that sending was cancelled, not which task.
    /// </summary>
    public class StopSendFile :PubSubEvent{ }     //主端取消发送

    public class ShowToastMsg : PubSubEvent<ToastMsgModel> { }     //显示提示语句

    public class RequestWindowColse:PubSubEvent { }   //窗口请求关闭

    /// <summary>
    /// Answer to RequestWindowColse; the meaning of the bool is fixed by its publishers and
    /// subscribers.
    /// </summary>
    public class ResponseWindowColse:PubSubEvent<bool> { }   //窗口请求关闭响应
}
