/*
 * Pins the exact JSON that message classes write: the header fields come first (timeStamp, then
 * cmd, response_to_cmd and error), then the subclass's own fields, and an unset timeStamp is
 * written as 0.
 */
using System.Collections.Generic;
using BeToService.Def;
using BeToService.Model;
using BeToService.Mqtt;
using Xunit;

namespace Tests.BeToService
{
    public class MessageJsonTests
    {
        [Fact]
        public void SubclassFieldsFollowTheHeaderInTheirOrder()
        {
            var res = new FunctionDeviceInitTaskResMsg { cmd = "res", response_to_cmd = Constant.CMD_INIT_TASK, taskId = "a_b" };
            // SetError stores the error as a number: Error.invalid_param shows up as "error":8 in
            // the expected JSON.
            res.SetError(Error.invalid_param);
            var list = new PhysicalDeviceFoundListMsg
            {
                localDevice = new BeToPhysicalDevice { uid = "me" },
                physicalDeviceList = new List<BeToPhysicalDevice>(),
            };

            Assert.Equal("{\"timeStamp\":0,\"cmd\":\"res\",\"response_to_cmd\":\"init_task\",\"error\":8,\"taskId\":\"a_b\"}", res.ToJson());
            Assert.StartsWith("{\"timeStamp\":0,\"physicalDeviceList\":[],\"localDevice\":{\"version\":0,\"uid\":\"me\",", list.ToJson());
        }
    }
}
