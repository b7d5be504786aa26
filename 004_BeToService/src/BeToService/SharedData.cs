/*
 * SharedData wraps a named shared-memory block that the native library creates or opens, returning
 * a data pointer and a mapping handle. The block begins with a header of six 32-bit ints, followed
 * by the data. get finds the block's size, then creates or attaches the sized block. WriteData and
 * ReadData copy bytes just after the header. index, timeStamp, subscriberCount, readCount and
 * dataLength are plain managed properties that are never stored in the header.
 */
using System;
using System.Runtime.InteropServices;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;

using log4net;

namespace BeToService
{
    public class SharedData : IDisposable
    {
        /// <summary>
        /// Each entry point takes an ANSI name and returns the mapped pointer and mapping handle
        /// through out parameters. The Global variants are used for global blocks and create/open
        /// for the others.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
        [DllImport("SharedData.dll", CallingConvention= CallingConvention.StdCall,SetLastError =true , CharSet = CharSet.Ansi, EntryPoint = "createGlobal")]
        public static extern void createGlobal(string name, int size, out IntPtr pMem, out IntPtr hMmf);

        [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
        [DllImport("SharedData.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Ansi, EntryPoint = "openGlobal")]
        public static extern void openGlobal(string name, out IntPtr pMem, out IntPtr hMmf);

        [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
        [DllImport("SharedData.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Ansi, EntryPoint = "create")]
        public static extern void create(string name, int size, out IntPtr pMem, out IntPtr hMmf);

        [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
        [DllImport("SharedData.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Ansi, EntryPoint = "open")]
        public static extern void open(string name, out IntPtr pMem, out IntPtr hMmf);

        [DefaultDllImportSearchPaths(DllImportSearchPath.AssemblyDirectory)]
        [DllImport("SharedData.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Ansi, EntryPoint = "close")]
        public static extern void close(IntPtr pMem, IntPtr hMmf);

        /// <summary>
        /// IntPtr.Zero here means the native call produced no mapping; get uses this to detect
        /// failure. Close also resets it to zero.
        /// </summary>
        private IntPtr pMem;
        private IntPtr hMmf;

        public string memName
        {
            get;
            private set;
        }
        public long memSize
        {
            get;
            private set;
        }
        public long index { get; set; }
        public long timeStamp { get; set; }
        /// <summary>
        /// Counts successful attaches made through get on this object only; other processes do not
        /// share it.
        /// </summary>
        public long subscriberCount { get; set; }
        public long readCount { get; set; }
        public unsafe long dataLength { get; set; }

        /// <summary>
        /// 把首指针当byte数组处理，并拷贝buf到mmf
        /// </summary>
        /// <param name="buf">数据</param>
        /// <param name="offset">准备拷贝到mmf的数据的起始位置</param>
        /// <param name="length">准备拷贝到mmf的数据的字节数量</param>
        public void WriteData(byte[] buf, int offset, int length)
        {
            unsafe
            {
                fixed (byte* p = buf)
                {
                    // The destination starts 24 bytes (6 × sizeof(int)) into the block, and
                    // memSize is passed as the destination size, so a length above memSize throws.
                    // Example: offset 10 and length 100 copy buf[10..109] into block bytes
                    // 24..123.
                    Buffer.MemoryCopy(p + offset, ((byte*)pMem) + sizeof(int) * 6, memSize, length);
                    // ReadData uses this to cap its copy. Only WriteData on this same object sets
                    // it.
                    dataLength = length * sizeof(byte);
                }
            }
        }

        /// <summary>
        /// 把首指针当byte数组处理，并从mmf读数据到buf
        /// </summary>
        /// <param name="buf">数据</param>
        /// <param name="offset">从mmf读出的数据在buf中的起始位置</param>
        /// <param name="length">准备从mmf读出的数据的字节数量</param>
        /// <returns>实际读出的字节数量</returns>
        public int ReadData(byte[] buf, int offset, int length)
        {
            unsafe
            {
                fixed (byte* p = buf)
                {
                    // Caps the copy at what this object last wrote; for example, asking for 4096
                    // bytes with dataLength 1000 copies 1000.
                    length = Math.Min(length, (int)(dataLength / sizeof(byte)));
                    Buffer.MemoryCopy(((byte*)pMem) + sizeof(int) * 6, p + offset, length, length);
                    return length;
                }
            }
        }

        /// <summary>
        /// Opens an existing block when size is 0, reads its size from the header and closes it
        /// again, then creates or attaches the block named "Global\{taskId}_{size}"; the header read
        /// and the name must agree on size, or a different block results. When no block could be
        /// opened, size stays 0.
        /// </summary>
        public static SharedData get(string taskId, long size = 0, bool isGlobal=true)
        {
            SharedData sharedData = null;
            // The unsized name, probed only to learn the size. For example, taskId "t1" with a
            // header size of 65536 leads to attaching "Global\t1_65536".
            var dirPath = $@"Global\{taskId}";
            if (0 == size)
            {
                IntPtr pMem, hMmf;
                if(isGlobal)
                    openGlobal(dirPath, out pMem, out hMmf);
                else
                    open(dirPath, out pMem, out hMmf);
                unsafe
                {
                    // The header is six ints, and the sixth (index 5) is taken as the block size.
                    if (IntPtr.Zero != pMem)
                    {
                        int* buff = (int*)pMem;
                        size = buff[5];
                        // The probe mapping is released before the sized block is created or
                        // attached.
                        close(pMem, hMmf);
                    }
                }
            }
            // Both this name and dirPath contain a single backslash: dirPath uses a verbatim
            // string and this one an escaped backslash.
            String value = $"Global\\{taskId}_{size}";
            if (isGlobal)
            {
                // On success subscriberCount is incremented. On failure the object is disposed and
                // still returned, holding zero pointers.
                sharedData = new SharedData(value, size, true);
                if (IntPtr.Zero != sharedData.pMem)
                {
                    sharedData.subscriberCount++;
                }
                else
                {
                    sharedData.Dispose();
                }
            }
            else
            {
                // The non-global path keeps the object whatever the native call returned, and
                // leaves subscriberCount at 0.
                sharedData = new SharedData(value, size, false);
            }
            return sharedData;
        }

        /// <summary>
        /// size is narrowed to int for the native call, while memSize keeps the full long value.
        /// </summary>
        private void init(string name, long size, bool isGlobal) {
            memName = name;
            memSize = size;
            if (isGlobal)
                createGlobal(name, (int)size, out pMem, out hMmf);
            else
                create(name, (int)size, out pMem, out hMmf);
        }

        private SharedData(string name, long size, bool isGlobal)
        {
            init(name, size, isGlobal);
        }

        /// <summary>
        /// 关闭资源，但不解除共享内存绑定
        /// </summary>
        public void Close()
        {
            close(pMem, hMmf);
            // Zeroing both handles leaves no stale pointers behind, so a second Close or Dispose
            // passes zeros to the native close.
            pMem = IntPtr.Zero;
            hMmf = IntPtr.Zero;
        }

        /// <summary>
        /// Dispose does nothing beyond Close, and the mapping name stays in memName.
        /// </summary>
        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }
    }
}
