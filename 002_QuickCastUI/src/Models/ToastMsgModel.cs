/*
 * A toast message that, once constructed, waits three seconds on a thread-pool task and then
 * raises EventClose with itself to any attached handler.
 */
using System;
using System.Threading.Tasks;

namespace QuickCastUI.Models
{
    public class ToastMsgModel
    {
        public ZenleZo.Tools.Models.Definition.ToastType ToastType { get; set; }

        public string Msg { get; set; }
        public event Action<ToastMsgModel> EventClose;

        public ToastMsgModel()
        {
            Task.Run(()=> {
               
                System.Threading.Thread.Sleep(3000);
                EventClose?.Invoke(this);
            });
        }
    }
}
