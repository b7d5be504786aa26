namespace ZenleZo.Tools.Models
{
    /// <summary>
    /// Holds only nested enums. Their numeric values travel between devices or are stored, so
    /// reordering or inserting members changes the meaning of existing codes.
    /// </summary>
    public class Definition
    {
        public Definition() { }

        /// <summary>
        /// BETO物理设备类型定义。
        /// </summary>
        public enum BETO_PHYSICAL_DEVICE_TYPE
        {
            /// <summary>
            /// 无效设备类型。
            /// </summary>
            NONE = 0,

            /// <summary>
            /// 电子白板类型为IWB。
            /// </summary>
            IWB = 1,

            /// <summary>
            /// 电子讲台类型为MC。
            /// </summary>
            MC = 2,

            /// <summary>
            /// 个人电脑类型为PC。
            /// </summary>
            PC = 3,

            /// <summary>
            /// 所能表达的最大设备类型值。
            /// </summary>
            end
        }

        /// <summary>
        /// 数据流属性枚举
        /// </summary>
        public enum BETO_DATA_PROP
        {
            /// <summary>
            /// The implicit value 0, which is also the default of an uninitialized field. It
            /// therefore marks a property that was never set.
            /// </summary>
            unknown,
            /// <summary>
            /// (输入/输出)方向
            /// </summary>
            direction,
            /// <summary>
            /// 封装格式
            /// 此字段属性值以容器标识表示
            /// </summary>
            container,
            /// <summary>
            /// 数据缓冲区大小
            /// 此字段属性值以缓冲区字节数表示
            /// </summary>
            buffer_size,
            /// <summary>
            /// 数据传输模式
            /// 此字段属性值以数据传输模式标识表示
            /// </summary>
            ipc_mode,
            /// <summary>
            /// Sentinel equal to the member count, 5. Range checks of the form value &lt; end
            /// depend on new members being added before it.
            /// </summary>
            end,
        }

        /// <summary>
        /// 音频流属性枚举
        /// </summary>
        public enum BETO_AUDIO_PROP
        {
            /// <summary>
            /// Value 0 and the default, as in the other property enums. codec is 1 and channels is
            /// 5.
            /// </summary>
            unknown,
            /// <summary>
            /// 音频编码方式。
            /// 此字段属性值以编码标识表示。
            /// </summary>
            codec,
            /// <summary>
            /// 采样点比特数。
            /// 此字段属性值直接设置所期望的采样比特数
            /// </summary>
            bits,
            /// <summary>
            /// 采样率。
            /// 此字段属性值直接设置所期望的采样率
            /// </summary>
            sample_rate,
            /// <summary>
            /// 音频流格式
            /// 此字段属性值以帧格式标识表示
            /// </summary>
            frame_format,
            /// <summary>
            /// 音频通道数
            /// 控制系统当前支持单声道（channels == 1）和双声道（channels == 2）
            /// </summary>
            channels,
            /// <summary>
            /// Equals 6. Any new audio property must go above this line so that end stays the upper
            /// bound.
            /// </summary>
            end,
        }

        /// <summary>
        /// 视频数据流属性枚举
        /// </summary>
        public enum BETO_VIDEO_PROP
        {
            /// <summary>
            /// Value 0 and the default. fps is 6 and end is 7.
            /// </summary>
            unknown,
            /// <summary>
            /// 视频编解码方式
            /// 此字段属性值以编解码标识表示
            /// </summary>
            codec,
            /// <summary>
            /// 视频帧宽度
            /// 此字段属性值直接表示像素个数
            /// </summary>
            width,
            /// <summary>
            /// 视频帧高度
            /// 此字段属性值直接表示像素个数
            /// </summary>
            height,
            /// <summary>
            /// 视频流格式
            /// 此字段属性值以帧格式标识表示
            /// </summary>
            frame_format,
            /// <summary>
            /// 视频单帧间隔
            /// 此字段属性值直接表示帧内间隔数量
            /// </summary>
            inner_frame_interval,
            /// <summary>
            /// 视频帧率
            /// 此字段属性值直接表示视频的进度速度
            /// </summary>
            fps,
            /// <summary>
            /// Sentinel bound, 7 with the current members. Anything placed after it would fall
            /// outside loops bounded by end.
            /// </summary>
            end,
        }

        /// <summary>
        /// 音频编码标识枚举类型
        /// </summary>
        public enum BETO_AUDIO_CODEC
        {
            /// <summary>
            /// 未知或不支持的编码方式
            /// </summary>
            unknown,
            /// <summary>
            /// 无编码
            /// </summary>
            pcm,
            /// <summary>
            /// 使用OPUS编码
            /// </summary>
            opus,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// 音频帧格式标识枚举类型定义
        /// </summary>
        public enum BETO_AUDIO_FRAME_FORMAT
        {
            /// <summary>
            /// 未知或不支持的帧格式
            /// </summary>
            unknown,
            /// <summary>
            /// 无编码帧格式
            /// </summary>
            pcm,
            /// <summary>
            /// MP3格式
            /// </summary>
            mp3,
            /// <summary>
            /// AAC格式
            /// </summary>
            aac,
            /// <summary>
            /// AC3格式
            /// </summary>
            ac3,
            /// <summary>
            /// ISO IEC 13818-7
            /// </summary>
            mpeg,
            /// <summary>
            /// OPUS格式
            /// </summary>
            opus,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// 视频编解码方式标识枚举类型定义
        /// </summary>
        public enum BETO_VIDEO_CODEC
        {
            /// <summary>
            /// 未知或不支持的编解码方式
            /// </summary>
            unknown,
            /// <summary>
            /// 使用H264编解码
            /// </summary>
            h264,
            /// <summary>
            /// 使用MJPEG编解码
            /// </summary>
            mjpg,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// 视频帧格式标识枚举类型定义
        /// </summary>
        public enum BETO_VIDEO_FRAME_FORMAT
        {
            /// <summary>
            /// 未知或不支持的帧格式
            /// </summary>
            unknown,
            /// <summary>
            /// MJPEG 数据流
            /// </summary>
            mjpg,
            /// <summary>
            /// AVC/H264 数据流
            /// </summary>
            h264,
            /// <summary>
            /// AVC/H264扩展格式数据流，同下方Annex B描述
            /// </summary>
            h264_es,
            /// <summary>
            /// ISO/IEC 23008-2 HEVC/H265 数据流
            /// </summary>
            hevc,
            /// <summary>
            /// ISO/IEC 23008-2 H265 扩展格式数据流
            /// </summary>
            hevc_es,
            /// <summary>
            /// 基本R8G8B8格式数据流
            /// </summary>
            rgb24,
            /// <summary>
            /// 基本B8G8R8格式数据流
            /// </summary>
            bgr24,
            /// <summary>
            /// NV12格式数据流
            /// </summary>
            nv12,
            /// <summary>
            /// NV21格式数据流
            /// </summary>
            nv21,
            /// <summary>
            /// YUY2格式数据流
            /// </summary>
            yuy2,
            /// <summary>
            /// YV12格式数据流
            /// </summary>
            yv12,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// 视频数据流封装容器标识枚举类型定义
        /// </summary>
        public enum BETO_VIDEO_CONTAINER
        {
            /// <summary>
            /// 未知或不支持的封装容器方式
            /// </summary>
            unknown,
            /// <summary>
            /// H.264数据流封装
            /// </summary>
            h264,
            /// <summary>
            /// AVC/H264 扩展格式数据流，同下方Annex B描述
            /// </summary>
            h264_elementary_stream,          // codec: h264
            /// <summary>
            /// H.265/HEVC数据流封装
            /// </summary>
            hevc,
            /// <summary>
            /// ISO/IEC 23008-2 H265 扩展格式数据流
            /// </summary>
            hevc_elementary_stream,  // codec: hevc
            /// <summary>
            /// ISO/IEC 10918-1 JPEG基本数据封装
            /// </summary>
            jpg_stream,             // codec: mjpg
            /// <summary>
            /// YUV格式数据封装
            /// </summary>
            yuv_stream,             // codec: yuv
            /// <summary>
            /// RGB格式数据封装
            /// </summary>
            rgb_stream,             // codec: rgb24
            /// <summary>
            /// 用户自定义数据类型
            /// </summary>
            customized = 100,
            /// <summary>
            /// 通过BETO定义的1号封装格式传输通过MJPEG CODEC得到的视频数据
            /// </summary>
            beto_mjpg_mux_v1,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// 音频数据流封装容器标识枚举类型定义
        /// </summary>
        public enum BETO_AUDIO_CONTAINER
        {
            /// <summary>
            /// 未知或不支持的封装容器方式
            /// </summary>
            unknown,
            /// <summary>
            /// PCM格式数据流封装
            /// </summary>
            pcm_stream,
            /// <summary>
            /// 用户自定义数据类型
            /// </summary>
            customized = 100,
            /// <summary>
            /// 通过BETO定义的1号封装格式传输PCM音频数据
            /// </summary>
            beto_pcm_mux_v1,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// BETO本地数据传输模式枚举类型定义
        /// </summary>
        public enum BETO_DATA_IPC_MODE
        {
            /// <summary>
            /// 未知或不支持的数据传输模式
            /// </summary>
            unknown,
            /// <summary>
            /// 非IPC模式
            /// 此模式下可以使用DATA BUS单独发送/接收多媒体数据，及控制数据
            /// </summary>
            none,
            /// <summary>
            /// SOCKET传输模式(TCP/IP)
            /// </summary>
            socket,
            /// <summary>
            /// 共享内存IPC传输模式
            /// </summary>
            share_memory,
            /// <summary>
            /// 命名管道IPC传输模式
            /// </summary>
            named_pipe,
            /// <summary>
            /// HTTP传输模式
            /// </summary>
            http,
            /// <summary>
            /// HTTPS传输模式
            /// </summary>
            https,
            /// <summary>
            /// FTP传输模式
            /// </summary>
            ftp,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// BETO数据方向枚举类型定义
        /// </summary>
        public enum BETO_DATA_DIRECTION
        {
            /// <summary>
            /// Implicitly 0, the same value as inplace below. A stored or received 0 cannot be told
            /// apart from inplace, and Enum.ToString(0) may return either name. Because output is
            /// -1, end after input resolves to 2, not the member count. Checks against end must
            /// therefore allow negative values.
            /// </summary>
            unknown,
            /// <summary>
            /// 同位置（输入输出同一位置）
            /// </summary>
            inplace = 0,
            /// <summary>
            /// 输出
            /// </summary>
            output = -1,
            /// <summary>
            /// 输入
            /// </summary>
            input = 1,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// 会话状态枚举类型定义
        /// </summary>
        public enum BETO_SESSION_STATE
        {
            /// <summary>
            /// 未知或无效的会话状态
            /// </summary>
            unknown,
            /// <summary>
            /// 通过BevSDK发起新会话时默认会话状态
            /// </summary>
            idle,
            /// <summary>
            /// 会话正在准备连接资源
            /// </summary>
            preparing,
            /// <summary>
            /// 会话已准备好连接资源
            /// </summary>
            prepared,
            /// <summary>
            /// 会话正在连接远程会话实体
            /// </summary>
            connecting,
            /// <summary>
            /// 会话已连接远程会话实体
            /// </summary>
            connected,
            /// <summary>
            /// 会话中接收/发送数据流
            /// </summary>
            streaming,
            /// <summary>
            /// 会话正在断开与远程会话实体
            /// </summary>
            disconnecting,
            /// <summary>
            /// 会话已断开远程会话实体
            /// </summary>
            disconnected,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// BETO功能设备类型枚举
        /// </summary>
        public enum BETO_FUNCTION_DEVICE_TYPE
        {
            /// <summary>
            /// 未知设备类型
            /// </summary>
            unknown,
            /// <summary>
            /// 以下设备所有设备类型
            /// 包括：SPEAKER，MIC，CAMERA
            /// </summary>
            all,
            /// <summary>
            /// 扬声器设备类型
            /// </summary>
            speaker,
            /// <summary>
            /// 拾音器设备类型
            /// </summary>
            mic,
            /// <summary>
            /// 摄像头设备类型
            /// </summary>
            camera,
            /// <summary>
            /// 鼠标设备类型
            /// </summary>
            mouse,
            /// <summary>
            /// 视频投屏设备类型
            /// </summary>
            screencast,
            /// <summary>
            /// 遥控（红外遥控）设备类型
            /// </summary>
            remote_ctrl,
            /// <summary>
            /// 文件存储设备类型
            /// </summary>
            storage,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// BETO远程物理设备扫描方法类型枚举
        /// </summary>
        public enum BETO_SCAN_METHOD
        {
            /// <summary>
            /// 未知
            /// </summary>
            none,
            /// <summary>
            /// Bluetooth Classic
            /// </summary>
            bluetooth_classic,
            /// <summary>
            /// Bluetooth BLE
            /// </summary>
            ble,
            /// <summary>
            /// WiFiDirect
            /// </summary>
            wifi_direct,
            /// <summary>
            /// MQTT订阅拉取
            /// </summary>
            mqtt,
            /// <summary>
            /// MDNS-DNS_SD
            /// </summary>
            mdns_dns_sd,
            /// <summary>
            /// UDP组播
            /// </summary>
            multicast,
            /// <summary>
            /// UDP广播
            /// </summary>
            broadcast,
            /// <summary>
            /// 通过预先配置的设备中控服务器
            /// </summary>
            center_svr,
            /// <summary>
            /// 通过SOCKET监听UDP/TCP连接
            /// </summary>
            socket,
            /// <summary>
            /// 所能表达的最大数值
            /// </summary>
            end,
        }

        /// <summary>
        /// BETO 总线类型定义
        /// </summary>
        public enum BETO_BUS_TYPE
        {
            /// <summary>
            /// 未知或无效总线类型
            /// </summary>
            unknown = 0,
            /// <summary>
            /// 控制总线
            /// </summary>
            control_bus = 1,
            /// <summary>
            /// 数据总线
            /// </summary>
            data_bus = 2,
            /// <summary>
            /// 最大可表达数量
            /// </summary>
            end
        }

        /// <summary>
        /// BETO数据载荷类别
        /// </summary>
        public enum BETO_DATA_CATEGORY
        {
            /// <summary>
            /// Value 0 and the default. audio through hid are 1 to 5 and end is 6. The names file
            /// and url are codes only, and the code attaches no meaning beyond the numbers.
            /// </summary>
            unknown,
            /// <summary>
            /// 音频流数据
            /// </summary>
            audio,
            /// <summary>
            /// 视频流数据
            /// </summary>
            video,
            /// <summary>
            /// 文件数据流
            /// </summary>
            file,
            /// <summary>
            /// 文本数据流
            /// </summary>
            url,
            /// <summary>
            /// 遥控数据流
            /// </summary>
            hid,
            /// <summary>
            /// 数量限制
            /// </summary>
            end,
        }

        /// <summary>
        /// BETO数据容器。
        /// 对于输入容器，确定数据载荷的打包方式。
        /// 对于输出容器，确定进入IPC的数据格式。
        /// </summary>
        public enum BETO_DATA_CONTAINER
        {
            /// <summary>
            /// Value 0. sml_remote_ctrl is 1 and end is 2. New containers must be inserted before
            /// end to keep existing codes stable.
            /// </summary>
            unknown,
            /// <summary>
            /// 遥控（SML）
            /// </summary>
            sml_remote_ctrl,
            /// <summary>
            /// 数量限制
            /// </summary>
            end,
        }

        /// <summary>
        /// BETO网络传输协议定义
        /// </summary>
        public enum BETO_NETOWRK_PROTOCAL
        {
            /// <summary>
            /// 未知
            /// </summary>
            unknown = 0,
            /// <summary>
            /// TCP
            /// </summary>
            tcp = 1,
            /// <summary>
            /// UDP
            /// </summary>
            udp = 2
        }

        /// <summary>
        /// BETO网络传输要求类型定义
        /// </summary>
        public enum BETO_NETOWRK_REQUIREMENT
        {
            /// <summary>
            /// 未知
            /// </summary>
            unknown = 0,
            /// <summary>
            /// 传输带宽
            /// </summary>
            bandwidth_min = 1,
            /// <summary>
            /// 网络传输协议:TCP/UDP
            /// </summary>
            protocal = 2,
            /// <summary>
            /// 创建TCP服务器或UDP接收端
            /// </summary>
            role = 3,
            /// <summary>
            /// 命令执行所使用的端口号
            /// </summary>
            ctrl_port = 4,
            /// <summary>
            /// 数据通道所使用的端口号
            /// </summary>
            data_port = 5,
            /// <summary>
            /// 大值
            /// </summary>
            end
        }

        /// <summary>
        /// BETO传输类型
        /// </summary>
        public enum BETO_NETOWRK_ROLE
        {
            /// <summary>
            /// 未知
            /// </summary>
            unknown,
            /// <summary>
            /// 作为客户端发送数据
            /// </summary>
            client,
            /// <summary>
            /// 作为本地服务接收数据
            /// </summary>
            server,
        }

        /// <summary>
        /// BETO设备操作系统类型
        /// </summary>
        public enum BETO_PHYSICAL_DEVICE_OS
        {
            /// <summary>
            /// Value 0 and the default when the OS is not reported. windows is 1 and harmony_os is
            /// 6. end, 7, is the out-of-range bound and is not a real system.
            /// </summary>
            unknown,
            /// <summary>
            /// 微软Windows
            /// </summary>
            windows,
            /// <summary>
            /// 苹果Mac OS
            /// </summary>
            macos,
            /// <summary>
            /// 基于Linux的操作系统
            /// </summary>
            linux,
            /// <summary>
            /// 安卓
            /// </summary>
            android,
            /// <summary>
            /// IOS
            /// </summary>
            ios,
            /// <summary>
            /// 华为鸿蒙
            /// </summary>
            harmony_os,
            /// <summary>
            /// 不支持的系统类型
            /// </summary>
            end
        }

        /// <summary>
        /// matched stream状态
        /// </summary>
        public enum MATCHED_STREAM_STATUS
        {
            /// <summary>
            /// Value 0. It is also what an uninitialized status holds, so it must not be treated as
            /// a running stream.
            /// </summary>
            unknown,
            /// <summary>
            /// Value 1. The following members are 2, 3 and 4, and end is 5. These codes are shared
            /// with peers reporting stream state, so keep this order.
            /// </summary>
            not_accept,
            running,
            pause,
            stop,
            /// <summary>
            /// Sentinel upper bound. It is not a state that a stream reports.
            /// </summary>
            end,
        }

        /// <summary>
        /// Toast窗口类型
        /// </summary>
        public enum ToastType
        {
            /// <summary>
            /// Value 0 and the default. A toast created without an explicit type gets this, and
            /// Info starts at 1.
            /// </summary>
            NoType,
            /// <summary>
            /// Info
            /// </summary>
            Info,
            /// <summary>
            /// Warning
            /// </summary>
            Warning,
            /// <summary>
            /// Error
            /// </summary>
            Error,
            /// <summary>
            /// Ok
            /// </summary>
            Ok,
            /// <summary>
            /// Waiting
            /// </summary>
            Waiting
        }
    }
}
