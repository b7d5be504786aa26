/*
 * Holds one device's properties for binding. Each setter stores through ViewModelBase.SetProperty,
 * which notifies bound views of that property only when its value changes. deviceName and
 * deviceHeight have no setters and are computed from the room name and screen code, so the setters
 * of those two inputs raise change notices for both by hand. Those two setters also ignore null or
 * empty values, so once a name or code is set it cannot be cleared through the property.
 */
using System;
using System.Windows;

namespace QuickCastUI.Models
{
    /// <summary>
    /// 物理设备和数据Model（带通知）
    /// </summary>
    public class PhysicalDeviceModel:ViewModelBase
    {
        /// <summary>
        /// Every string field starts as an empty string rather than null, and because the roomName
        /// and screenCode setters drop null and empty input, mRoomName and mScreenCode never become
        /// null.
        /// </summary>
        private string mUid = "";
        private string mName = "";
        private string mRoomName = "";
        private string mCurrentRoom = "";
        private int mCurrentRoomSize = 2;
        private int mType = 0;
        private string mHardwareId = "";
        private string mBluetooth = "";
        private string mHotspot = "";
        private string mScreenCode = "";
        private string mConnectedWifi = "";
        private string mHotspotIp = "";
        private string mGroupCode = "";
        private string mIp = "";
        private int mPort = 0;
        private int mIsConnected = 0;
        private int mSignalSrength = -128;
        private int mOs = 0;
        private string mOsVersion = "";

        /// <summary>
        /// Defaults to Collapsed; neither ToModel.To nor ToModel.Update copies it, so a model keeps
        /// its own value across updates.
        /// </summary>
        private Visibility mShowRecord = Visibility.Collapsed;

        public Visibility showRecord
        {
            get { return mShowRecord; }
            set { SetProperty(ref mShowRecord, value); }
        }


        /// <summary>
        /// 设备ID
        /// </summary>
        public string uid
        {
            get { return mUid; }
            set { SetProperty(ref mUid, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string name
        {
            get { return mName; }
            set { SetProperty(ref mName, value); }
        }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string roomName
        {
            get { return mRoomName; }
            set
            {
                // An empty or null name is dropped, leaving the previous name in place; the
                // deviceName and deviceHeight notices are raised after every non-empty assignment,
                // even when SetProperty finds the value unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    SetProperty(ref mRoomName, value);
                    OnPropertyChanged("deviceName");
                    OnPropertyChanged("deviceHeight");
                }
            }
        }

        /// <summary>
        /// 显示设备名称
        /// </summary>
        public string deviceName
        {
            get
            {
                // Falls back to the screen code when no room name is set. Example: room name empty
                // and screen code "123456" gives "123456"; room name "Lab" gives "Lab" whatever
                // the code is.
                if (String.IsNullOrEmpty(mRoomName))
                {
                    return mScreenCode;
                }
                else
                {
                    return  mRoomName ?? "";
                }
            }
        }

        /// <summary>
        /// 显示高度
        /// </summary>
        public double deviceHeight
        {
            get
            {
                // 65 when deviceName has text, 0 when both room name and screen code are empty, so
                // a device with neither yields a height of 0.
                return string.IsNullOrEmpty(deviceName) ? 0 : 65;
            }
        }

        /// <summary>
        /// 当前公共房间uid
        /// </summary>
        public string currentRoom
        {
            get { return mCurrentRoom; }
            set { SetProperty(ref mCurrentRoom, value); }
        }

        /// <summary>
        /// 房间最大人数(默认2)
        /// </summary>
        public int currentRoomSize
        {
            get { return mCurrentRoomSize; }
            set { SetProperty(ref mCurrentRoomSize, value); }
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public int type
        {
            get { return mType; }
            set { SetProperty(ref mType, value); }
        }

        /// <summary>
        /// 硬件ID（固定）
        /// </summary>
        public string hardwareId
        {
            get { return mHardwareId; }
            set { SetProperty(ref mHardwareId, value); }
        }

        /// <summary>
        /// 蓝牙ID
        /// </summary>
        public string bluetooth
        {
            get { return mBluetooth; }
            set { SetProperty(ref mBluetooth, value); }
        }

        /// <summary>
        /// 热点
        /// </summary>
        public string hotspot
        {
            get { return mHotspot; }
            set { SetProperty(ref mHotspot, value); }
        }

        /// <summary>
        /// 投屏码
        /// </summary>
        public string screenCode
        {
            get { return mScreenCode; }
            set {

                // Same rule as roomName: empty or null codes are ignored, and since deviceName
                // falls back to this code, the deviceName and deviceHeight notices are raised here
                // as well.
                if (!string.IsNullOrEmpty(value))
                {
                    SetProperty(ref mScreenCode, value);
                    OnPropertyChanged("deviceName");
                    OnPropertyChanged("deviceHeight");
                }
            }
        }

        /// <summary>
        /// 连接wifi
        /// </summary>
        public string connectedWifi
        {
            get { return mConnectedWifi; }
            set { SetProperty(ref mConnectedWifi, value); }
        }

        /// <summary>
        /// 热点Ip
        /// </summary>
        public string hotspotIp
        {
            get { return mHotspotIp; }
            set { SetProperty(ref mHotspotIp, value); }
        }

        /// <summary>
        /// 组管理随机码
        /// </summary>
        public string groupCode
        {
            get { return mGroupCode; }
            set { SetProperty(ref mGroupCode, value); }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public string ip
        {
            get { return mIp; }
            set { SetProperty(ref mIp, value); }
        }

        /// <summary>
        /// Ip端口
        /// </summary>
        public int port
        {
            get { return mPort; }
            set { SetProperty(ref mPort, value); }
        }

        /// <summary>
        /// 在线状态 0离线 1在线
        /// </summary>
        public int isConnected
        {
            get { return mIsConnected; }
            set { SetProperty(ref mIsConnected, value); }
        }

        /// <summary>
        /// 信号强度
        /// </summary>
        public int signalSrength
        {
            get { return mSignalSrength; }
            set { SetProperty(ref mSignalSrength, value); }
        }

        /// <summary>
        /// 系统类型(固定)
        /// </summary>
        public int os
        {
            get { return mOs; }
            set { SetProperty(ref mOs, value); }
        }

        /// <summary>
        /// 系统版本(固定)
        /// </summary>
        public string osVersion
        {
            get { return mOsVersion; }
            set { SetProperty(ref mOsVersion, value); }
        }



    }
}
