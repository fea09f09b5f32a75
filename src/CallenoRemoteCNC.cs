/*
 * Gives the rest of the program one object per controller address whose public calls return short
 * status codes or plain values. Each public member first reads the private IsConnected property,
 * which connects on first use and reconnects after a loss. It then forwards to m_RemoteObj, either
 * built in this process or reached as a proxy in a child server process, depending on whether the
 * native export can be bound. Connection state lives in m_RemoteObj, m_ProcessID and
 * m_isInitialized. Connect and APIInit set it, and deinit, ProcessExit, Close and Dispose clear
 * it. Many read methods also take a reader lock on rwLock around the check and the forwarded call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Net.NetworkInformation;
using CallenoRemote;

namespace Calleno.Remote
{
    /// <summary>
    /// Wraps one controller connection. If OCAPI.dll exports ordinal 1903, an CallenoRemoteObj is
    /// created in this process. Otherwise each instance starts its own CallenoRemoteServer.exe on a
    /// local TCP port and reaches the object through .NET Remoting. Most methods return 0 on
    /// success, a value of ErrorCode, or the code passed back by the remote object.
    /// </summary>
    public class CallenoRemoteCNC : IDisposable
    {
        #region Structure Variable

        public const string VER = "1.0.10.0";
        /// <summary>
        /// Upper end of the port scan in Connect, inclusive, so with PORT_MIN the scan covers 501
        /// candidate ports.
        /// </summary>
        private const int PORT_MAX = 10500;
        /// <summary>
        /// First port Connect tries when it looks for a free local TCP port for the child server.
        /// </summary>
        private const int PORT_MIN = 10000;
        /// <summary>
        /// Milliseconds each reader-locked method waits in AcquireReaderLock; if the lock is not
        /// granted in time, ReaderWriterLock throws ApplicationException, and none of these methods
        /// catches it.
        /// </summary>
        private const int TIMEOUT_READ = 10;
        private const int TIMEOUT_WRITE = 100;

        /// <summary>
        /// Id of the server process started by Connect, or -1 when there is none. deinit and
        /// ProcessExit reset it, and in server mode IsConnected treats any negative value as a lost
        /// connection to rebuild.
        /// </summary>
        int m_ProcessID = -1;
        /// <summary>
        /// Port picked by the last scan in Connect. It is kept between reconnects and overwritten
        /// only when the scan finds a free port.
        /// </summary>
        int m_Port = -1;
        /// <summary>
        /// Controller address from the constructor. An empty string makes Connect return
        /// SocketError at once and stops IsConnected from attempting a reconnect.
        /// </summary>
        private string m_Host = "";
        /// <summary>
        /// The initial 5000 is always replaced by a constructor. The value is passed as int to
        /// OCAPIInit and IsConnected in server mode and as uint to the in-process constructor, and
        /// a negative value makes Connect fail before anything starts.
        /// </summary>
        private int m_TimeOut = 5000;

        /// <summary>
        /// Set only after the first Dispose has run deinit, so later Dispose or Close calls and the
        /// finalizer do nothing.
        /// </summary>
        private bool m_isDisposed = false;
        /// <summary>
        /// True once APIInit has succeeded for the current remote object. deinit clears it, and
        /// while it is false in server mode IsConnected retries APIInit instead of treating a
        /// running server as connected.
        /// </summary>
        private bool m_isInitialized = false;
        /// <summary>
        /// Either a CallenoRemoteObj created here or a transparent proxy to the object the child
        /// server publishes. Null means no connection has been attempted since the last deinit.
        /// </summary>
        private CallenoRemoteObj m_RemoteObj;

        /// <summary>
        /// Per-instance lock taken only in reader mode in this class. READ_status takes it and then
        /// calls READ_plc_cbit, which takes it again on the same thread; ReaderWriterLock counts
        /// such nested reader locks, and each release undoes one.
        /// </summary>
        private ReaderWriterLock rwLock = new ReaderWriterLock();

        /// <summary>
        /// Bound by ordinal, not by name. IsNeedRemoteServer calls it only to find out whether the
        /// entry point can be bound, and the returned int is never read.
        /// </summary>
        [DllImport("OCAPI.dll", EntryPoint = "#1903")]
        private static extern int MULTITCPisHandleExit(IntPtr lpLinkHandle);//find out need remote server or not

        /// <summary>
        /// Status codes returned as short. Besides 0, this class itself returns only SocketError,
        /// CNCBusy, ErrorData, VersionMismach and NotSupported; any other value reaches the caller
        /// as a code passed through from m_RemoteObj.
        /// </summary>
        public enum ErrorCode
        {
            /// <summary>
            /// 连接计算机超时
            /// </summary>
            SocketError = -16,
            /// <summary>
            /// DLL文件丢失
            /// </summary>
            DLLFileError = -15,
            /// <summary>
            /// USB数据为空. 从NC内存复制数据到USB时发生错误, 造成USB写入的数据为空
            /// </summary>
            USBEmpty = -14,
            /// <summary>
            /// 未插入USB
            /// </summary>
            NoUSB = -13,
            /// <summary>
            /// 连接超时. Main board的网口Channel被锁定, 或者是被其他程序使用
            /// </summary>
            HandleNumberError = -8,
            /// <summary>
            /// 范例程序无法支援Main board新增或删除的功能. 范例程序需要更新
            /// </summary>
            VersionMismach = -7,
            /// <summary>
            /// 断线错误. 尝试关闭范例程序后再度执行
            /// </summary>
            AbnormalLibraryState = -6,
            /// <summary>
            /// 功能设定外部关闭
            /// </summary>
            RestOrStopRequest = -2,
            /// <summary>
            /// 功能执行时, NC发生错误而拒绝执行功能
            /// </summary>
            CNCBusy = -1,
            /// <summary>
            /// 正常结束
            /// </summary>
            NormalTermination = 0,

            /// <summary>
            /// Codes 1 to 19 carry no comment here, and no method in this class returns them
            /// directly.
            /// </summary>
            ErrorFunctionNotExecuted = 1,
            ErrorDataBlockLength = 2,
            ErrorDataNumber = 3,
            ErrorDataAttribute = 4,
            ErrorData = 5,
            ErrorNoOption = 6,
            ErrorWriteProtection = 7,
            ErrorMemoryOverflow = 8,
            ErrorCNCParameter = 9,
            ErrorBufferEmptyOrFull = 10,
            ErrorPathNumber = 11,
            ErrorCNCMode = 12,
            ErrorCNCExecutionReject = 13,
            ErrorDataServer = 14,
            ErrorAlarm = 15,
            ErrorStop = 16,
            ErrorDataProtection = 17,
            ErrorNotFoundMachineID = 18,
            ErrorNoOut = 19,
            /// <summary>
            /// Listed after the positive codes but numerically below SocketError.
            /// READ_nc_current_block returns it once the connection check has passed.
            /// </summary>
            NotSupported = -18,
            /// <summary>
            /// 通讯协议错误
            /// </summary>
            ProtocolError = -17,
        }

        #endregion

        #region Constructors/Deconstructors

        /// <summary>
        /// Stores the host with a 1000 ms timeout and does no I/O. The first connection attempt
        /// happens on the first member that reads IsConnected.
        /// </summary>
        public CallenoRemoteCNC(string host)
        {
            m_Host = host;
            m_TimeOut = 1000;
        }

        /// <summary>
        /// Same as the other constructor but with the caller's timeout in milliseconds. A negative
        /// value is accepted here and only rejected later, by Connect returning SocketError.
        /// </summary>
        public CallenoRemoteCNC(string host, int timeout)
        {
            m_Host = host;
            m_TimeOut = timeout;
        }

        /// <summary>
        /// Runs on the finalizer thread when neither Dispose nor Close was called, so the remote
        /// object is disconnected and the child server killed at collection time.
        /// </summary>
        ~CallenoRemoteCNC()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // After teardown the finalizer would only find m_isDisposed set, so suppressing it
            // skips that redundant call.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The managed and finalizer paths do the same teardown; isDisposing is not consulted.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (m_isDisposed)
                return;

            deinit();
            m_isDisposed = true;
        }

        /// <summary>
        /// Teardown order: DisConnect goes through the proxy while its server still runs, then the
        /// server is killed, then the object is disposed and the fields reset.
        /// </summary>
        private void deinit()
        {
            try
            {
                try
                {
                    if (m_RemoteObj != null)
                    {
                        // Any exception thrown here is swallowed by the empty catch below, and the
                        // finally block still clears the fields.
                        m_RemoteObj.DisConnect();
                    }
                    if (m_ProcessID >= 0)
                    {
                        // GetProcessById throws if no process with this id is running, for example
                        // when the server already exited but ProcessExit has not yet cleared the
                        // id; the empty catch absorbs it.
                        Process.GetProcessById(m_ProcessID).Kill();
                    }
                }
                catch { }
            }
            finally
            {
                // The object is disposed and cleared even if DisConnect or Kill threw, so the next
                // IsConnected finds no object and rebuilds from scratch. A proxy whose server was
                // just killed fails to dispose; that failure is swallowed too.
                if (m_RemoteObj != null)
                {
                    try
                    {
                        m_RemoteObj.Dispose();
                    }
                    catch { }
                    m_RemoteObj = null;
                }
                // Reset after every teardown, so in server mode the next IsConnected sees no
                // server and goes through deinit and Connect again.
                m_ProcessID = -1;
                // Cleared so a freshly built object has to pass APIInit before IsConnected counts
                // it as connected.
                m_isInitialized = false;
            }
        }

        #endregion

        #region Server Management

        /// <summary>
        /// Launches the server and returns its id right away, without waiting for the port to open.
        /// Connect builds the proxy immediately after, so the first remote call can race the
        /// server's start-up, and IsConnected retries APIInit for that case.
        /// </summary>
        private int CreateServer(string port)
        {
            Process process = new Process();
            process.StartInfo.FileName = "CallenoRemoteServer.exe";
            // The port string is used as a format string; a string of digits has no braces, so
            // "10002" comes back unchanged as the single command-line argument.
            process.StartInfo.Arguments = string.Format(port);
            process.StartInfo.CreateNoWindow = true;
            // Exited is raised only when EnableRaisingEvents is true, and ProcessExit depends on
            // that event to clear m_ProcessID.
            process.EnableRaisingEvents = true;
            process.Exited += new EventHandler(ProcessExit);
            // If the executable cannot be found or started, Start throws, and the catch in Connect
            // turns that into deinit plus SocketError.
            process.Start();
            return process.Id;
        }

        void ProcessExit(object sender, EventArgs e)
        {
            // Without a SynchronizingObject this runs on a thread-pool thread when the server
            // exits, including after Kill in deinit. It clears the id only if it is still this
            // server's, disposes the exited process and leaves m_RemoteObj for deinit to dispose.
            Process process = (Process)sender;
            if (process.Id == m_ProcessID)
                m_ProcessID = -1;
            process.Dispose();
        }

        /// <summary>
        /// Probes on every read, so IsConnected, Connect, APIInit, isConnected and READ_nc_mem_list
        /// each make one native call. Only EntryPointNotFoundException selects server mode; if
        /// OCAPI.dll itself cannot be loaded, DllNotFoundException reaches the caller instead.
        /// </summary>
        private static bool IsNeedRemoteServer
        {
            get
            {
                try
                {
                    // Called with a null handle purely as a binding test; the result is not used.
                    MULTITCPisHandleExit(IntPtr.Zero);
                }
                catch (EntryPointNotFoundException)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Host (192.168.0.100)
        /// </summary>
        public string Host
        {
            get { return m_Host; }
        }

        /// <summary>
        /// CNC唯一代码 (32 Character)
        /// </summary>
        public string SeriesNo
        {
            // Like the other string getters, this gives an empty string instead of an error code
            // when the connection check fails.
            get
            {
                if (!IsConnected)
                    return "";
                return m_RemoteObj.SeriesNo;
            }
        }

        /// <summary>
        /// 关闭CNC
        /// </summary>
        public void Close()
        {
            // Teardown runs once, on the first Close or Dispose. IsConnected and Connect reset
            // state through deinit instead, so they do not use it up before the caller's Close.
            Dispose();
        }

        #endregion

        #region Connection Mangement

        /// <summary>
        /// Static, so connection checks and any Connect they trigger are serialised across all
        /// instances in the process; a slow connect to one host holds up the checks of every other
        /// instance.
        /// </summary>
        static object m_LockSection = new object();

        /// <summary>
        /// 是否已与CNC连接
        /// </summary>
        private bool IsConnected
        {
            get
            {
                lock (m_LockSection)
                {
                    // 如果remote connection是有loss, 則試著reconnect, 再返回是否連綫成功.
                    bool err = true;
                    // In server mode a running server process counts as connected without asking
                    // the controller once APIInit has succeeded. Only a missing process, either never
                    // started or cleared by ProcessExit, leads to deinit and a fresh Connect.
                    if (IsNeedRemoteServer)
                    {
                        if (m_ProcessID < 0)
                        {
                            // deinit disposes the proxy and kills any remaining server. The
                            // reconnect below then starts from m_RemoteObj being null, which its
                            // condition requires.
                            deinit();
                            // Marks that the connection must be rebuilt; the branch below then
                            // attempts it.
                            err = false;
                        }
                        // Right after deinit the process id is negative and the object null, so
                        // this depends only on the host. With an empty host neither branch runs
                        // and the check returns false.
                        if (!err && m_ProcessID < 0 && m_RemoteObj == null && m_Host != "")
                        {
                            // If Connect fails after starting the server, m_ProcessID stays set
                            // and m_isInitialized false. The next check skips the deinit and lands
                            // in the APIInit retry below.
                            if (Connect() == 0) err = true;
                        }
                        // A server that was not yet listening when Connect ran APIInit is asked
                        // again, so the controller is initialised before it counts as connected.
                        else if (err && !m_isInitialized)
                        {
                            if (this.APIInit() != 0) err = false;
                        }
                    }
                    else
                    {
                        // In-process mode: without an object, Connect builds one and initialises
                        // it. Once an object exists, every check runs APIInit again, which calls
                        // m_RemoteObj.Connect() on each public member access.
                        if (m_RemoteObj == null && m_Host != "")
                        {
                            if (Connect() != 0) err = false;
                        }
                        else
                        {
                            // A failing APIInit here returns false but keeps the object, so the
                            // next check calls Connect on the same object again.
                            if (this.APIInit() != 0) err = false;
                        }
                    }
                    return err;
                }
            }
        }

        /// <summary>
        /// NC连接
        /// </summary>
        /// <returns>0: 成功</returns>
        private short Connect()
        {
            // Fails before any port scan or process start; the (uint) cast further down is reached
            // only with a non-negative timeout.
            if (m_Host == "" || m_TimeOut < 0) return (short)ErrorCode.SocketError;
            if (IsNeedRemoteServer)
            {
                IPGlobalProperties ipGlob = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
                // One snapshot of the ports with active TCP listeners on this machine, taken
                // before the scan and not refreshed during it.
                System.Net.IPEndPoint[] tcpListeners = ipGlob.GetActiveTcpListeners();
                // Scans 10000 to 10500 inclusive and takes the first port that no active TCP
                // listener uses. If all 501 ports match, m_Port keeps its previous value, which
                // starts at -1.
                for (int i = PORT_MIN; i <= PORT_MAX; i++)
                {
                    // Example: with listeners on 10000 and 10001, both of those values match an
                    // endpoint, so the loop stops at 10002 and stores it in m_Port.
                    bool bFindTcpListener = true;
                    foreach (System.Net.IPEndPoint tcpListener in tcpListeners)
                    {
                        if (tcpListener.Port == i)
                        {
                            bFindTcpListener = false;
                            break;
                        }
                    }

                    if (bFindTcpListener)
                    {
                        m_Port = i;
                        break;
                    }
                }
                // Create RemoteServer.exe to start TcpServer
                try
                {
                    // The server gets the chosen port as its only argument. The proxy URL below
                    // expects it to listen on that port under the name CallenoRemoteObj.
                    m_ProcessID = CreateServer(m_Port.ToString());
                    // Get the remote NAO object.
                    m_RemoteObj = (CallenoRemoteObj)Activator.GetObject(
                        typeof(CallenoRemoteObj),
                        "tcp://localhost:" + m_Port.ToString() + "/CallenoRemoteObj");
                }
                catch
                {
                    // deinit kills the server that was just launched, so a failed attempt leaves no
                    // extra process running.
                    deinit();
                    return (short)ErrorCode.SocketError; ;
                }
            }
            else
            {
                // Get the remote NAO object.
                try
                {
                    // Built directly with the host and the timeout converted to uint; the earlier
                    // negative check means the conversion never sees a negative value.
                    m_RemoteObj = new CallenoRemoteObj(m_Host, (uint)m_TimeOut);
                }
                catch
                {
                    return (short)ErrorCode.SocketError; ;
                }
            }
            // A null object is treated as a socket failure. In server mode deinit also stops the
            // launched process.
            if (m_RemoteObj == null)
            {
                if (IsNeedRemoteServer)
                {
                    deinit();
                }
                return (short)ErrorCode.SocketError;
            }
            // Both modes end by initialising the controller link, and APIInit's code is what
            // Connect returns.
            return APIInit();
        }

        /// <summary>
        /// Server mode passes the host and timeout to OCAPIInit on the remote object. In-process
        /// mode calls the object's own Connect, since it already received the host in its
        /// constructor.
        /// </summary>
        private short APIInit()
        {
            bool ret = false;
            try
            {
                if (IsNeedRemoteServer)
                {
                    ret = m_RemoteObj.OCAPIInit(m_Host, m_TimeOut);
                }
                else
                {
                    ret = m_RemoteObj.Connect();
                }
            }
            catch
            {
                // A remoting or controller exception and a false result both map to SocketError.
                // m_isInitialized is not changed on these paths.
                return (short)ErrorCode.SocketError;
            }
            if (!ret)
            {
                return (short)ErrorCode.SocketError;
            }
            // The only place that sets m_isInitialized to true.
            m_isInitialized = true;
            return 0;
        }

        /// <summary>
        /// 是否已与CNC连接
        /// </summary>
        /// <returns></returns>
        public bool isConnected()
        {
            // Two stages: the private property may connect or reconnect first, then the controller
            // itself is asked whether the link is up.
            if (!IsConnected)
                return false;
            if (m_Host == "" || m_TimeOut < 0) return false;
            // Server mode passes the host and timeout with the query, while in-process mode uses
            // the parameterless overload on the object that already holds them.
            if (IsNeedRemoteServer)
                return m_RemoteObj.IsConnected(m_Host, m_TimeOut);
            return m_RemoteObj.IsConnected();
        }

        /// <summary>
        /// 读取LIB Version
        /// </summary>
        public string MainBoardPlatformName
        {
            get
            {
                if (!IsConnected)
                    return "";
                return m_RemoteObj.MainBoardPlatformName;
            }
        }

        /// <summary>
        /// USB是否已连接
        /// </summary>
        /// <returns>True: 连接; False: 断开</returns>
        public bool isUSBExist()
        {
            if (!IsConnected)
                return false;
            // Returns false both when the check fails and when no USB device is reported, so the
            // two cases cannot be told apart here.
            return m_RemoteObj.IsUSBExist();
        }

        #endregion

        #region NC Memory Management

        /// <summary>
        /// 读取CNC内存容量
        /// </summary>
        /// <param name="CncFreeSpace">剩余内存容量 (Byte)</param>
        /// <returns>执行状态</returns>
        public short READ_CncFreeSpace(out long CncFreeSpace)
        {
            // Zeroed first so the out value is defined on the SocketError path; on the other path
            // it is what GetCncFreeSpace writes, together with its code.
            CncFreeSpace = 0;
            if (!IsConnected)
                return (short)ErrorCode.SocketError;
            short ret = m_RemoteObj.GetCncFreeSpace(out CncFreeSpace);
            return ret;
        }

        public short ClearCache()
        {
            if (!IsConnected)
                return (short)ErrorCode.SocketError;
            // No reader lock is taken; the remote object's code is returned as is.
            short ret = m_RemoteObj.ClearCache();
            return ret;
        }
        
        #endregion

        #region Disk User Space

        /// <summary>
        /// 读取CNC剩余硬盘容量
        /// </summary>
        /// <param name="DiskC_FreeSpace">剩余硬盘容量 (Byte)</param>
        /// <returns>执行状态</returns>
        public short READ_diskCFreeSpace(out long DiskC_FreeSpace)
        {
            DiskC_FreeSpace = 0;
            if (!IsConnected)
                return (short)ErrorCode.SocketError;
            // Always queries the fixed path "\DiskC"; callers cannot choose another volume.
            short ret = m_RemoteObj.GetDiskFreeSpace("\\DiskC", out DiskC_FreeSpace);
            return ret;
        }

        #endregion

        #region Syscode

        /// <summary>
        /// 读取CNC授权信息
        /// </summary>
        /// <param name="Status">授权状态</param>
        /// <param name="TimeStart">授权开始时间</param>
        /// <param name="TimeExpire">授权结束时间</param>
        /// <param name="TimeRemain">剩余天数</param>
        /// <returns>执行状态</returns>
        public short READ_useTime(out string Status, out string TimeStart, out string TimeExpire, out int TimeRemain)
        {
            // Taken before the outputs are set; if the wait times out, the ApplicationException
            // leaves the method before any output is assigned.
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            Status = "";
            TimeStart = "";
            TimeExpire = "";
            TimeRemain = 0;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            try
            {
                int t_Status = m_RemoteObj.TimeStatus;
                // The numeric status is turned into text by the remote object. A text equal to
                // "error" after trimming ends the call with VersionMismach, with Status already
                // holding that text.
                Status = m_RemoteObj.GetStatusMeaning(t_Status);
                if (Status.Trim().Equals("error"))
                {
                    rwLock.ReleaseReaderLock();
                    return (short)ErrorCode.VersionMismach;
                }
                int t_remain = m_RemoteObj.TimeRemain;
                int t_Set = m_RemoteObj.TimeSet;
                int t_TimeStart = m_RemoteObj.TimeStart;
                // These three t_Set values put "0" into TimeExpire instead of a date. Any other
                // value has GetEndDate compute the end date from the start value and t_Set.
                if (t_Set == 0 || t_Set == -1 || t_Set == 268435455) //  ~28115 years
                    TimeExpire = "0";
                else
                    TimeExpire = m_RemoteObj.GetEndDate(t_TimeStart, t_Set);
                // The start date is converted from its raw value by the remote object, whichever
                // branch set TimeExpire.
                TimeStart = m_RemoteObj.GetLongToDate(t_TimeStart);
                TimeRemain = t_remain;
            }
            catch
            {
                // Any exception during the remote reads returns VersionMismach, not SocketError,
                // and keeps the outputs assigned before the failing read.
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.VersionMismach;
            }
            rwLock.ReleaseReaderLock();
            return 0;
        }

        #endregion

        #region NTP Time

        /// <summary>
        /// 读取CNC系统时间
        /// </summary>
        /// <param name="remoteTime">系统时间</param>
        /// <returns>执行状态</returns>
        public short READ_remoteTime(out DateTime remoteTime)
        {
            // On the SocketError path the caller gets the local clock's current time, not a
            // default value, so only the return code shows whether the controller was read.
            remoteTime = DateTime.Now;
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.GetRemoteSysTime(out remoteTime);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 写入CNC系统日期
        /// </summary>
        /// <param name="Year">年</param>
        /// <param name="Month">月</param>
        /// <param name="Day">日</param>
        /// <returns>执行状态</returns>
        public short WRITE_remoteDate(int Year, int Month, int Day)
        {
            // Takes the reader lock like the reads. No range check is made here; Year, Month and
            // Day go straight to SetRemoteDate.
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.SetRemoteDate(Year, Month, Day);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 写入CNC系统时间
        /// </summary>
        /// <param name="Hour">时</param>
        /// <param name="Minute">分</param>
        /// <param name="Second">秒</param>
        /// <returns>执行状态</returns>
        public short WRITE_remoteTime(int Hour, int Minute, int Second)
        {
            // Same locking and pass-through as WRITE_remoteDate, with the hour, minute and second
            // sent unchanged.
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.SetRemoteTime(Hour, Minute, Second);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        #endregion

        #region NC Information

        /// <summary>
        /// 读取CNC设备信息
        /// </summary>
        /// <param name="Axes">负载轴数</param>
        /// <param name="CncType">机种名称</param>
        /// <param name="MaxAxes">最大轴数</param>
        /// <param name="Series">系列</param>
        /// <param name="Nc_Ver">NC版本</param>
        /// <param name="AxisName">所有轴名称(12轴长度)</param>
        /// <returns>执行状态</returns>
        public short READ_information(out short Axes,
                                                out string CncType,
                                                out short MaxAxes,
                                                out string Series,
                                                out string Nc_Ver,
                                                out string[] AxisName)
        {
            // The six outputs come from six separate property reads after the lock and the
            // connection check.
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            Axes = 0;
            CncType = null;
            MaxAxes = 0;
            Series = null;
            Nc_Ver = null;
            AxisName = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Any exception here returns SocketError, and outputs after the failing read stay null
            // or zero.
            try
            {
                Axes = m_RemoteObj.EnableAxes;
                CncType = m_RemoteObj.CncModel;
                MaxAxes = m_RemoteObj.MaxAxes;
                Series = m_RemoteObj.MachineType;
                Nc_Ver = m_RemoteObj.CNCVer;
                // The same SupportAxisName array that READ_position and READ_work_coord_axis
                // return.
                AxisName = m_RemoteObj.SupportAxisName;
            }
            catch
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            rwLock.ReleaseReaderLock();
            return 0;
        }

        #endregion

        #region Current states

        /// <summary>
        /// 读取CNC状态
        /// </summary>
        /// <param name="MainProg">大程序名称</param>
        /// <param name="CurProg">当前程序名称</param>
        /// <param name="CurSeq">当前Sequence NO.</param>
        /// <param name="Mode">当前加工模式</param>
        /// <param name="Status">当前加工状态</param>
        /// <param name="Alarm">警报状态</param>
        /// <param name="EMG">急停状态</param>
        /// <returns>执行状态</returns>
        public short READ_status(out string MainProg,
                                           out string CurProg,
                                           out int CurSeq,
                                           out string Mode,
                                           out string Status,
                                           out string Alarm,
                                           out string EMG)
        {
            // This lock is held while READ_plc_cbit below takes it again, as a nested reader lock
            // on the same thread.
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            MainProg = null;
            CurProg = null;
            CurSeq = 0;
            Mode = null;
            // Status, Alarm and EMG start as "****", so a failed check leaves that marker in them
            // while the program and mode fields stay null.
            Status = "****";
            Alarm = "****";
            EMG = "****";
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Remote reads from here on are not in a try block, so an exception leaves this method
            // with the reader lock still counted for this thread.
            MainProg = m_RemoteObj.MainProg;
            CurProg = m_RemoteObj.CurProg;
            CurSeq = m_RemoteObj.CurSeq;
            Mode = m_RemoteObj.Mode;
            Status = m_RemoteObj.Status;
            // Alarm becomes "ALARM" only when an alarm is reported; otherwise it keeps "****".
            if (m_RemoteObj.IsAlarmExist) Alarm = "ALARM";
            byte[] cBit = null;
            // Reads a single C bit, index 36 to 36, and repeats the connection check inside
            // READ_plc_cbit.
            short ret = READ_plc_cbit(36, 36, out cBit);
            // A failed bit read returns its code, but MainProg, CurProg, CurSeq, Mode and Status
            // are already filled in.
            if (ret != 0)
            {
                rwLock.ReleaseReaderLock();
                return ret;
            }
            // A successful read that yields no data is reported as CNCBusy.
            if (cBit == null)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.CNCBusy;
            }
            // EMG becomes "EMG" only when the first byte is exactly 0xff; any other value leaves
            // "****".
            if (cBit[0] == 0xff) EMG = "EMG";

            rwLock.ReleaseReaderLock();
            return 0;
        }

        #endregion

        #region Cordinates

        /// <summary>
        /// 读取目前坐标位置
        /// </summary>
        /// <param name="AxisName">轴名称</param>
        /// <param name="DecPoint">小数位数</param>
        /// <param name="Unit">坐标位置单位. G20/21</param>
        /// <param name="Mach">机械坐标</param>
        /// <param name="Abs">绝对坐标</param>
        /// <param name="Rel">相对坐标</param>
        /// <param name="Dist">剩余距离</param>
        /// <returns>执行状态</returns>
        public short READ_position(out string[] AxisName,
                                              out short DecPoint,
                                              out string[] Unit,
                                              out float[] Mach,
                                              out float[] Abs,
                                              out float[] Rel,
                                              out float[] Dist)
        {
            // Unlike READ_information, this method takes no reader lock.
            AxisName = null;
            DecPoint = 0;
            Unit = null;
            Mach = null;
            Abs = null;
            Rel = null;
            Dist = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Each output is a separate property read on the remote object, made one after another
            // with no lock held.
            AxisName = m_RemoteObj.SupportAxisName;
            DecPoint = m_RemoteObj.DecPoint;
            Unit = m_RemoteObj.Unit;
            Mach = m_RemoteObj.MachineCoordinate;
            Abs = m_RemoteObj.AbsoluteCoordinate;
            Rel = m_RemoteObj.RelativeCoordinate;
            Dist = m_RemoteObj.DistanceCoordinate;
            return 0;
        }

        public short WRITE_relpos(string AxisName, double PosValue)
        {
            // One of three methods that change controller state under the reader lock; AxisName
            // and PosValue go unchanged to SetRelativPosition.
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.SetRelativPosition(AxisName, PosValue);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        #endregion

        #region G-Code

        /// <summary>
        /// 读取G-Code
        /// </summary>
        /// <param name="GData">返回G-Code</param>
        /// <returns>执行状态</returns>
        public short READ_gcode(out string[] GData)
        {
            // Builds G-code strings from system 1 variables. IsConnected is checked here and again
            // inside each READ_system_variable call.
            List<string> lst = new List<string>();
            GData = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            double[] val = null;
            // Reads 1000 to 1028 and keeps every second value, at indices 0, 2, 4 and so on. Each
            // is truncated to int and given two digits, so 1.0 gives "G01" and 17.0 gives "G17";
            // 29 values would yield 15 entries.
            short ret = READ_system_variable(1, 1000, 1028, out val);//G-code
            if (ret != 0)
            {
                return ret;
            }
            if (val != null)
            {
                for (int i = 0; i < val.Length; i += 2)
                {
                    lst.Add("G" + ((int)val[i]).ToString("00"));
                }
            }
            // Reuses val for one more single-variable read. A failure here returns its code, and
            // GData stays null even if the first read produced entries.
            ret = READ_system_variable(1, 1040, 1040, out val);
            if (ret != 0)
            {
                return ret;
            }
            if (val != null)
            {
                // Values up to 6 give G54 plus the value, so 0 gives "G54" and 3 gives "G57".
                // Larger values give "G54P" and the value, so 7 gives "G54P7".
                if (val[0] <= 6)
                {
                    lst.Add("G" + (54 + (int)val[0]).ToString());
                }
                else
                {
                    lst.Add("G54P" + ((int)val[0]).ToString());
                }
            }
            // GData stays null, not an empty array, when neither read produced any entry.
            if (lst.Count > 0)
            {
                GData = new string[lst.Count];
                lst.CopyTo(GData);
            }
            return 0;
        }

        /// <summary>
        /// 读取其他Code
        /// </summary>
        /// <param name="HCode">返回H-Code的值</param>
        /// <param name="DCode">返回D-Code的值</param>
        /// <param name="TCode">返回T-Code的值</param>
        /// <param name="MCode">返回M-Code的值</param>
        /// <param name="FCode">返回F-Code的值</param>
        /// <param name="SCode">返回S-Code的值</param>
        /// <returns>执行状态</returns>
        public short READ_othercode(out int HCode, out int DCode, out int TCode, out int MCode, out int FCode, out int SCode)
        {
            HCode = 0;
            DCode = 0;
            TCode = 0;
            MCode = 0;
            FCode = 0;
            SCode = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            double[] val = null;
            // Six single-variable reads of system 1 in the order D, H, S, T, M, F. The first
            // failure returns at once and leaves the codes not yet read at 0; each value is
            // truncated by the int cast, so 12.7 becomes 12.
            short ret = 0;
            ret = READ_system_variable(1, 1030, 1030, out val);//D-code
            if (ret != 0)
            {
                return ret;
            }
            if (val != null)
            {
                DCode = (int)val[0];
            }
            ret = READ_system_variable(1, 1032, 1032, out val);//H-code
            if (ret != 0)
            {
                return ret;
            }
            if (val != null)
            {
                HCode = (int)val[0];
            }
            ret = READ_system_variable(1, 1034, 1034, out val);//S-code
            if (ret != 0)
            {
                return ret;
            }
            if (val != null)
            {
                SCode = (int)val[0];
            }
            ret = READ_system_variable(1, 1036, 1036, out val);//T-code
            if (ret != 0)
            {
                return ret;
            }
            if (val != null)
            {
                TCode = (int)val[0];
            }
            ret = READ_system_variable(1, 1038, 1038, out val);//M-code
            if (ret != 0)
            {
                return ret;
            }
            if (val != null)
            {
                MCode = (int)val[0];
            }
            ret = READ_system_variable(1, 1046, 1046, out val);//F-code
            if (ret != 0)
            {
                return ret;
            }
            if (val != null)
            {
                FCode = (int)val[0];
            }
            return 0;
        }

        #endregion

        #region Spindle

        /// <summary>
        /// 读取CNCy轴信息
        /// </summary>
        /// <param name="OvFeed">进给速度百分比</param>
        /// <param name="OvSpindle">主轴转速百分比</param>
        /// <param name="ActFeed">进给平均速度</param>
        /// <param name="ActSpindle">主轴转速</param>
        /// <returns>执行状态</returns>
        public short READ_spindle(out float OvFeed,
                                            out float OvSpindle,
                                            out float ActFeed,
                                            out int ActSpindle)
        {
            OvFeed = 0;
            OvSpindle = 0;
            ActFeed = 0;
            ActSpindle = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Four property reads with no lock; the two overrides and the feed are floats and the
            // spindle speed is an int, as the remote object supplies them.
            OvFeed = m_RemoteObj.FeedrateOverride;
            OvSpindle = m_RemoteObj.SpindleOverride;
            ActFeed = m_RemoteObj.FeedrateActual;
            ActSpindle = m_RemoteObj.SpindleActual;
            return 0;
        }

        #endregion

        #region Time

        /// <summary>
        /// 读取CNC计时器信息
        /// </summary>
        /// <param name="PowerOnTime">累计通电时间</param>
        /// <param name="AccumulateCuttingTime">累计加工时间</param>
        /// <param name="CuttingTimePerCycle">本次加工时间</param>
        /// <param name="WorkTime">加工效率</param>
        /// <returns>执行状态</returns>
        public short READ_time(out int PowerOnTime,
                                          out int AccumulateCuttingTime,
                                          out int CuttingTimePerCycle,
                                          out int WorkTime)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PowerOnTime = 0;
            AccumulateCuttingTime = 0;
            CuttingTimePerCycle = 0;
            WorkTime = 0;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Four counters read one after another under the reader lock; the method returns 0
            // once the connection check has passed.
            PowerOnTime = m_RemoteObj.PowerOnTime;
            AccumulateCuttingTime = m_RemoteObj.AccumulateCuttingTime;
            CuttingTimePerCycle = m_RemoteObj.CuttingTimePerCycle;
            WorkTime = m_RemoteObj.WorkTime;
            rwLock.ReleaseReaderLock();
            return 0;
        }

        #endregion

        #region Count

        /// <summary>
        /// 读取工件数信息
        /// </summary>
        /// <param name="part_count">当前工件数量</param>
        /// <param name="require_part_count">目标工件数量</param>
        /// <param name="total_part_count">累计工件数量</param>
        /// <returns>执行状态</returns>
        public short READ_part_count(out int part_count, out int require_part_count, out int total_part_count)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            part_count = 0;
            require_part_count = 0;
            total_part_count = 0;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Three separate reads under the reader lock, returned as the remote object reports
            // them.
            part_count = m_RemoteObj.PartCount;
            require_part_count = m_RemoteObj.RequirePartCount;
            total_part_count = m_RemoteObj.TotalPartCount;
            rwLock.ReleaseReaderLock();
            return 0;
        }

        /// <summary>
        /// 把工件数据档下载下来
        /// </summary>
        /// <param name="Destination">实际存储到本机的路径与档名</param>
        /// <returns>执行状态</returns>
        public short DOWNLOAD_work_record(string Destination)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Destination is passed unchanged as the local target path, and the code is the remote
            // object's.
            short ret = m_RemoteObj.DownloadWorkRecord(Destination);
            return ret;
        }

        #endregion

        #region Alarm

        /// <summary>
        /// 读取当前警报
        /// </summary>
        /// <param name="IsAlarm">警报发生标志</param>
        /// <param name="AlmMsg">当前警报信息</param>
        /// <param name="AlmTime">当前警报发生时间</param>
        /// <returns>执行状态</returns>
        public short READ_alm_current(out bool IsAlarm, out string[] AlmMsg, out DateTime[] AlmTime)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            IsAlarm = false;
            AlmMsg = null;
            AlmTime = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // IsAlarm uses the same property READ_status checks. Messages and times come from a
            // separate call, and this method returns 0 whenever the connection check passed.
            IsAlarm = m_RemoteObj.IsAlarmExist;
            m_RemoteObj.GetPendingAlarm(out AlmMsg, out AlmTime);
            rwLock.ReleaseReaderLock();
            return 0;
        }

        /// <summary>
        /// 读取历史警报
        /// </summary>
        /// <param name="AlmMsg">历史警报信息</param>
        /// <param name="AlmTime">历史警报发生时间</param>
        /// <returns>执行状态</returns>
        public short READ_alm_history(out string[] AlmMsg, out DateTime[] AlmTime)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            AlmMsg = null;
            AlmTime = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Unlike READ_alm_current, the history call's own code is what this method returns.
            short ret = m_RemoteObj.GetHistoryAlarm(out AlmMsg, out AlmTime);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        #endregion

        #region Work offset

        /// <summary>
        /// 读取坐标系统标题
        /// </summary>
        /// <param name="WorkCoordTitle">坐标系统标题</param>
        /// <returns>执行状态</returns>
        public short READ_work_coord_axis(out string[] WorkCoordTitle)
        {
            WorkCoordTitle = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The titles are the axis-name array, the same one READ_position returns as AxisName.
            WorkCoordTitle = m_RemoteObj.SupportAxisName;
            return 0;
        }

        /// <summary>
        /// 读取全部坐标系
        /// </summary>
        /// <param name="CoordName">坐标系编号名称</param>
        /// <param name="WorkCoord">坐标系内容</param>
        /// <returns>执行状态</returns>
        public short READ_work_coord_all(out string[] CoordName, out float[][] WorkCoord)
        {
            CoordName = null;
            WorkCoord = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Asks for indices 0 through count-1, so with 6 coordinate systems the range is 0 to
            // 5. The count property is read once for each of the two calls.
            CoordName = m_RemoteObj.GetWorkPieceName(0, m_RemoteObj.GetWorkPieceCount - 1);
            WorkCoord = m_RemoteObj.GetWorkPieceData(0, m_RemoteObj.GetWorkPieceCount - 1);
            return 0;
        }

        /// <summary>
        /// 读取范围内坐标系
        /// </summary>
        /// <param name="StartNumber">起始编号</param>
        /// <param name="EndNumber">结束编号</param>
        /// <param name="CoordName">坐标系编号名称</param>
        /// <param name="WorkCoord">坐标系内容</param>
        /// <returns>执行状态</returns>
        public short READ_work_coord_scope(int StartNumber, int EndNumber, out string[] CoordName, out float[][] WorkCoord)
        {
            CoordName = null;
            WorkCoord = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // StartNumber and EndNumber go unchanged to both calls, which are made separately for
            // names and data.
            CoordName = m_RemoteObj.GetWorkPieceName(StartNumber, EndNumber);
            WorkCoord = m_RemoteObj.GetWorkPieceData(StartNumber, EndNumber);
            return 0;
        }

        /// <summary>
        /// 读取单一坐标系
        /// </summary>
        /// <param name="CoordName">坐标系编号名称</param>
        /// <param name="WorkCoord">坐标系内容</param>
        /// <returns>执行状态</returns>
        public short READ_work_coord_single(string CoordName, out float[] WorkCoord)
        {
            WorkCoord = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The name is resolved to an index first. A negative index returns SocketError, the
            // same code as a failed connection, with WorkCoord left null.
            int ret = m_RemoteObj.GetWorkPieceIDFromName(CoordName);
            if (ret >= 0)
            {
                WorkCoord = m_RemoteObj.GetWorkPieceData(ret);
                return 0;
            }
            return (short)ErrorCode.SocketError;
        }

        /// <summary>
        /// 写入全部坐标系
        /// </summary>
        /// <param name="CoordName">坐标系编号名称</param>
        /// <param name="WorkCoord">坐标系内容</param>
        /// <returns>执行状态</returns>
        public short WRITE_work_coord_all(string[] CoordName, float[][] WorkCoord)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Uses the SetWorkPiece overload that takes arrays of names and rows; the single-entry
            // method below uses the name and one-row overload.
            short ret = m_RemoteObj.SetWorkPiece(CoordName, WorkCoord);
            return ret;
        }

        /// <summary>
        /// 写入单一坐标系
        /// </summary>
        /// <param name="CoordName">坐标系编号名称</param>
        /// <param name="WorkCoord">坐标系内容</param>
        /// <returns>执行状态</returns>
        public short WRITE_work_coord_single(string CoordName, float[] WorkCoord)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.SetWorkPiece(CoordName, WorkCoord);
            return ret;
        }

        /// <summary>
        /// 读取工作坐标系统数目
        /// </summary>
        /// <param name="Count">工作坐标系统数目</param>
        /// <returns>执行状态</returns>
        public short READ_work_coord_count(out short Count)
        {
            Count = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The same count property READ_work_coord_all uses to build its range.
            Count = m_RemoteObj.GetWorkPieceCount;
            return 0;
        }

        #endregion

        #region Macro Variable

        /// <summary>
        /// 读取所有定义的宏变量
        /// </summary>
        /// <param name="MacroNumber">已定义的宏变量编号</param>
        /// <param name="MacroData">已定义的宏变量当前数值</param>
        /// <returns>执行状态</returns>
        public short READ_macro_all(out int[] MacroNumber, out double[] MacroData)
        {
            MacroNumber = null;
            MacroData = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Numbers and values come from two separate calls and are returned as they are; this
            // method returns 0 once the connection check passes.
            MacroNumber = m_RemoteObj.GetAllMacroNumber();
            MacroData = m_RemoteObj.GetAllMacroData();
            return 0;
        }

        /// <summary>
        /// 读取定义范围内的宏变量
        /// </summary>
        /// <param name="StartNumber">起始宏变量编号</param>
        /// <param name="EndNumber">结束宏变量编号</param>
        /// <param name="MacroNumber">定义范围内的宏变量编号</param>
        /// <param name="MacroData">定义范围内的宏变量当前数值</param>
        /// <returns>执行状态</returns>
        public short READ_macro_scope(int StartNumber, int EndNumber, out int[] MacroNumber, out double[] MacroData)
        {
            MacroNumber = null;
            MacroData = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Range passed unchanged; the code from GetMacroInfo is returned.
            short ret = m_RemoteObj.GetMacroInfo(StartNumber, EndNumber, out MacroNumber, out MacroData);
            return ret;
        }

        /// <summary>
        /// 读取对应编号的宏变量
        /// </summary>
        /// <param name="MacroNumber">定义单一的宏变量编号</param>
        /// <param name="MacroData">定义单一的宏变量当前数值</param>
        /// <returns>执行状态</returns>
        public short READ_macro_single(int MacroNumber, out double MacroData)
        {
            MacroData = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Single-variable read; MacroData stays 0 when the connection check fails.
            short ret = m_RemoteObj.GetMacroData(MacroNumber, out MacroData);
            return ret;
        }

        /// <summary>
        /// 读取目前已定义宏变量范围
        /// </summary>
        /// <param name="Variable">宏变量范围</param>
        /// <returns>执行状态</returns>
        public short READ_macro_variable(out int[][] Variable)
        {
            Variable = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The jagged array from GetMacroScope is returned as is.
            Variable = m_RemoteObj.GetMacroScope;
            return 0;
        }

        /// <summary>
        /// 写入宏变量
        /// </summary>
        /// <param name="MacroNumber">宏变量起始编号</param>
        /// <param name="MacroData">宏变量值</param>
        /// <returns>执行状态</returns>
        public short WRITE_macro_all(int[] MacroNumber, double[] MacroData)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Array overload of SetMacroData; the single-value method below uses the scalar
            // overload.
            short ret = m_RemoteObj.SetMacroData(MacroNumber, MacroData);
            return ret;
        }

        /// <summary>
        /// 写入宏变量
        /// </summary>
        /// <param name="MacroNumber">宏变量起始编号</param>
        /// <param name="MacroData">宏变量值</param>
        /// <returns>执行状态</returns>
        public short WRITE_macro_single(int MacroNumber, double MacroData)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.SetMacroData(MacroNumber, MacroData);
            return ret;
        }

        #endregion

        #region Parameter

        /// <summary>
        /// 读取最大参数编号
        /// </summary>
        /// <param name="MaxNumber">最大参数编号</param>
        /// <returns>执行状态</returns>
        public short READ_param_max(out int MaxNumber)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            MaxNumber = 0;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Reader-locked like the other parameter reads; returns 0 once the check passes.
            MaxNumber = m_RemoteObj.GetParamMax();
            rwLock.ReleaseReaderLock();
            return 0;
        }

        /// <summary>
        /// 读取参数范围
        /// </summary>
        /// <param name="ParamStart">参数起始编号</param>
        /// <param name="ParamEnd">参数结束编号</param>
        /// <param name="ParamData">参数</param>
        /// <returns>执行状态</returns>
        public short READ_param_data(int ParamStart, int ParamEnd, out int[] ParamData)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            ParamData = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // The range goes unchanged to GetParamData, whose array is returned without a separate
            // status code.
            ParamData = m_RemoteObj.GetParamData(ParamStart, ParamEnd);
            rwLock.ReleaseReaderLock();
            return 0;
        }

        /// <summary>
        /// 读取参数文本
        /// </summary>
        /// <param name="index">参数所在索引</param>
        /// <param name="value">参数数值</param>
        /// <param name="context">参数解释</param>
        /// <param name="bound">参数上下限</param>
        /// <param name="count">参数数量</param>
        /// <returns>执行状态</returns>
        public short READ_param_schema(out int[] index, out int[] value, out string[] context, out string[] bound, out int count)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            index = null;
            value = null;
            context = null;
            bound = null;
            count = 0;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // All five outputs come from GetParamSchema, and this method reports 0 whenever the
            // connection check passed.
            m_RemoteObj.GetParamSchema(out index, out value, out context, out bound, out count);
            rwLock.ReleaseReaderLock();
            return 0;
        }

        /// <summary>
        /// 写入单一参数
        /// </summary>
        /// <param name="ParamID">参数编号</param>
        /// <param name="val">数值</param>
        /// <returns>执行状态</returns>
        public short WRITE_param_single(int ParamID, int val)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // No reader lock, unlike the parameter reads above.
            short ret = m_RemoteObj.SetParam(ParamID, val);
            return ret;
        }

        #endregion

        #region PLC

        #region PLC Variable

        /// <summary>
        /// 读取在线PLC变量组 (缓存功能)
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short READ_plc_ibit(int PlcStart, int PlcEnd, out byte[] PlcData)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcData = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // The I, O, C, S and A reads share this shape: reader lock, connection check, then the
            // range goes unchanged to the matching remote call, whose code is returned.
            short ret = m_RemoteObj.GetPLCIBit(PlcStart, PlcEnd, out PlcData);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 读取在线PLC变量组
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short READ_plc_obit(int PlcStart, int PlcEnd, out byte[] PlcData)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcData = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.GetPLCOBit(PlcStart, PlcEnd, out PlcData);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 读取在线PLC变量组 (缓存功能)
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short READ_plc_cbit(int PlcStart, int PlcEnd, out byte[] PlcData)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcData = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // READ_status calls this with 36 to 36 while already holding the reader lock.
            short ret = m_RemoteObj.GetPLCCBit(PlcStart, PlcEnd, out PlcData);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 读取在线PLC变量组
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short READ_plc_sbit(int PlcStart, int PlcEnd, out byte[] PlcData)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcData = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.GetPLCSBit(PlcStart, PlcEnd, out PlcData);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 读取在线PLC变量组
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short READ_plc_abit(int PlcStart, int PlcEnd, out byte[] PlcData)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcData = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.GetPLCABit(PlcStart, PlcEnd, out PlcData);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 读取在线PLC变量组
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short READ_plc_register(int PlcStart, int PlcEnd, out int[] PlcData)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcData = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Int-array overload for a register range, as opposed to the single-address overload
            // below that returns text.
            short ret = m_RemoteObj.GetPLCRegiter(PlcStart, PlcEnd, out PlcData);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 读取在线PLC变量组
        /// </summary>
        /// <param name="Raddress">起始编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short READ_plc_register(int Raddress, out string PlcData)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcData = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Single-address overload; the remote object supplies PlcData as a string.
            short ret = m_RemoteObj.GetPLCRegiter(Raddress, out PlcData);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 读取在线PLC TIMER设定值与当前值
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcTimerValue">TIMER当前值</param>
        /// <param name="PlcTimerSetting">TIMER设定值</param>
        /// <param name="PlcTimerState">TIMER状态</param>
        /// <returns>执行状态</returns>
        public short READ_plc_timer(int PlcStart, int PlcEnd, out int[] PlcTimerValue, out int[] PlcTimerSetting, out short[] PlcTimerState)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcTimerValue = null;
            PlcTimerSetting = null;
            PlcTimerState = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Three parallel outputs for current value, setting and state, filled by one remote
            // call.
            short ret = m_RemoteObj.GetPLCTimer(PlcStart, PlcEnd, out PlcTimerValue, out PlcTimerSetting, out PlcTimerState);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 读取在线PLC COUNTER设定值与当前值
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcCounterValue">COUNTER当前值</param>
        /// <param name="PlcCounterSetting">COUNTER设定值</param>
        /// <param name="PlcCounterState">COUNTER状态</param>
        /// <returns>执行状态</returns>
        public short READ_plc_counter(int PlcStart, int PlcEnd, out int[] PlcCounterValue, out int[] PlcCounterSetting, out short[] PlcCounterState)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            PlcCounterValue = null;
            PlcCounterSetting = null;
            PlcCounterState = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Same three-output layout as the timer read, for counters.
            short ret = m_RemoteObj.GetPLCCounter(PlcStart, PlcEnd, out PlcCounterValue, out PlcCounterSetting, out PlcCounterState);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        /// <summary>
        /// 写入在线PLC输入变量组
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short WRITE_plc_ibit(int PlcStart, int PlcEnd, byte[] PlcData)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The PLC writes take no reader lock, unlike the PLC reads.
            short ret = m_RemoteObj.SetPLCIBit(PlcStart, PlcEnd, PlcData);
            return ret;
        }

        /// <summary>
        /// 写入在线PLC控制变量组
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short WRITE_plc_cbit(int PlcStart, int PlcEnd, byte[] PlcData)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.SetPLCCBit(PlcStart, PlcEnd, PlcData);
            return ret;
        }

        /// <summary>
        /// 写入在线PLC系统变量组
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short WRITE_plc_sbit(int PlcStart, int PlcEnd, byte[] PlcData)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.SetPLCSBit(PlcStart, PlcEnd, PlcData);
            return ret;
        }

        /// <summary>
        /// 写入在线PLC暂存器变量组
        /// </summary>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <param name="PlcData">PLC变量组</param>
        /// <returns>执行状态</returns>
        public short WRITE_plc_register(int PlcStart, int PlcEnd, int[] PlcData)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.SetPLCRegister(PlcStart, PlcEnd, PlcData);
            return ret;
        }

        /// <summary>
        /// 读取在线PLC类型 (字节/字/双字)
        /// </summary>
        /// <param name="Addr">目标地址</param>
        /// <param name="PlcType">PLC类型</param>
        /// <returns>执行状态</returns>
        public short READ_plc_type(string Addr, out short PlcType)
        {
            PlcType = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // A negative result is an error code and is passed through. A zero or positive result
            // is the type itself, so a result of 2 sets PlcType to 2 and returns 0.
            short ret = m_RemoteObj.GetPLCType(Addr);
            if (ret < 0)
                return ret;
            PlcType = (short)ret;
            return 0;
        }

        /// <summary>
        /// 读取在线地址类型与结束编号
        /// </summary>
        /// <param name="Addr">目标地址</param>
        /// <param name="PlcType">PLC类型</param>
        /// <param name="PlcStart">起始编号</param>
        /// <param name="PlcEnd">结束编号</param>
        /// <returns>执行状态</returns>
        public short READ_plc_type2(string Addr, out short PlcType, out int PlcStart, out int PlcEnd)
        {
            PlcType = 0;
            PlcStart = 0;
            PlcEnd = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.GetPLCType(Addr);
            if (ret < 0)
                return ret;
            PlcType = (short)ret;
            // Addr is uppercased, so "i" and "I" both give 255. PlcStart is always left at 0, and
            // a letter not listed leaves PlcEnd at 0 while the method still returns 0.
            switch (Addr.ToUpper())
            {
                case "I":
                case "O":
                    PlcEnd = 255;
                    break;
                case "C":
                case "S":
                case "A":
                    PlcEnd = 511;
                    break;
                case "R":
                    PlcEnd = 65535;
                    break;
            }
            return 0;
        }

        /// <summary>
        /// 读取在线PLC变量组参考位置资讯
        /// </summary>
        /// <param name="Addr">目标地址(I/O/C/A/S/R)</param>
        /// <param name="PlcStart">起始地址</param>
        /// <param name="PlcEnd">结束地址</param>
        /// <param name="PlcType">PLC类型</param>
        /// <param name="PlcDataB">返回值(I/O/C/A/S, Max.255)</param>
        /// <param name="PlcDataS">返回值(A/S)</param>
        /// <param name="PlcDataI">返回值(R)</param>
        /// <returns>执行状态</returns>
        public short READ_plc_addr(string Addr, int PlcStart, int PlcEnd, out short PlcType, out byte[] PlcDataB, out short[] PlcDataS, out int[] PlcDataI)
        {
            PlcType = 0;
            PlcDataB = null;
            PlcDataS = null;
            PlcDataI = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.GetPLCType(Addr);
            if (ret < 0)
                return ret;
            PlcType = (short)ret;
            // Matches exact uppercase letters only; any other Addr, lowercase included, returns
            // ErrorData after PlcType has already been set.
            switch (Addr)
            {
                case "I": ret = READ_plc_ibit(PlcStart, PlcEnd, out PlcDataB); break;
                case "O": ret = READ_plc_obit(PlcStart, PlcEnd, out PlcDataB); break;
                case "C": ret = READ_plc_cbit(PlcStart, PlcEnd, out PlcDataB); break;
                case "S": ret = READ_plc_sbit(PlcStart, PlcEnd, out PlcDataB); break;
                case "A": ret = READ_plc_abit(PlcStart, PlcEnd, out PlcDataB); break;
                // R fills PlcDataI through the register range read; the bit areas fill PlcDataB.
                case "R": ret = READ_plc_register(PlcStart, PlcEnd, out PlcDataI); break;
                default: return (short)ErrorCode.ErrorData;
            }
            return ret;
        }

        /// <summary>
        /// 写入在线PLC变量组参考位置资讯
        /// </summary>
        /// <param name="Addr">目标地址(I/O/C/A/S/R)</param>
        /// <param name="PlcStart">起始地址</param>
        /// <param name="PlcEnd">结束地址</param>
        /// <param name="PlcType">PLC类型</param>
        /// <param name="PlcDataB">赋值(I/O/C/A/S, Max.255)</param>
        /// <param name="PlcDataS">赋值(A/S)</param>
        /// <param name="PlcDataI">赋值(R)</param>
        /// <returns>执行状态</returns>
        public short WRITE_plc_addr(string Addr, int PlcStart, int PlcEnd, short PlcType, byte[] PlcDataB, short[] PlcDataS, int[] PlcDataI)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.GetPLCType(Addr);
            // Nothing is written unless the area's type equals PlcType; another type gives ErrorData.
            if (ret < 0)
                return ret;
            // A result from GetPLCType below zero is its own error code; otherwise it must equal
            // PlcType.
            if (ret != PlcType)
                return (short)ErrorCode.ErrorData;
            // Only I, C, S and R are accepted here; O and A fall to default and return ErrorData
            // after the type check passed.
            switch (Addr)
            {
                case "I": ret = WRITE_plc_ibit(PlcStart, PlcEnd, PlcDataB); break;
                case "C": ret = WRITE_plc_cbit(PlcStart, PlcEnd, PlcDataB); break;
                case "S": ret = WRITE_plc_sbit(PlcStart, PlcEnd, PlcDataB); break;
                case "R": ret = WRITE_plc_register(PlcStart, PlcEnd, PlcDataI); break;
                default: return (short)ErrorCode.ErrorData;
            }
            return ret;
        }

        #endregion

        #region PLC Program

        /// <summary>
        /// 读取在线PLC版本资讯
        /// </summary>
        /// <param name="Version">版本资讯</param>
        /// <returns>执行状态</returns>
        public short READ_plc_ver(out string Version)
        {
            Version = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The version text is returned without a separate status code; the result is 0 once
            // the check passes.
            Version = m_RemoteObj.GetPLCVersion();
            return 0;
        }

        /// <summary>
        /// 下载在线PLC Ladder程式
        /// </summary>
        /// <param name="Destination">下载档名</param>
        /// <returns>执行状态</returns>
        public short DOWNLOAD_plc_ladder(string Destination)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Destination is the local file name for the ladder program and is passed unchanged.
            short ret = m_RemoteObj.DownloadLadderFile(Destination);
            return ret;
        }

        #endregion

        #region Debug Variable

        /// <summary>
        /// 读取在线Debug变量
        /// </summary>
        /// <param name="DebugStart">起始编号</param>
        /// <param name="DebugEnd">结束编号</param>
        /// <param name="DebugVariable">Debug变量</param>
        /// <returns>执行状态</returns>
        public short READ_debug_variable(int DebugStart, int DebugEnd, out int[] DebugVariable)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            DebugVariable = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // Range passed unchanged under the reader lock; the remote code is returned.
            short ret = m_RemoteObj.GetDebugVar(DebugStart, DebugEnd, out DebugVariable);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        #endregion

        #region Reserved Memory

        /// <summary>
        /// 读取在线系统变量
        /// </summary>
        /// <param name="SystemID">系统编号</param>
        /// <param name="SystemStart">起始编号</param>
        /// <param name="SystemEnd">结束编号</param>
        /// <param name="SystemVariable">Reserved变量</param>
        /// <returns>执行状态</returns>
        public short READ_system_variable(int SystemID, int SystemStart, int SystemEnd, out double[] SystemVariable)
        {
            rwLock.AcquireReaderLock(TIMEOUT_READ);
            SystemVariable = null;
            if (!IsConnected)
            {
                rwLock.ReleaseReaderLock();
                return (short)ErrorCode.SocketError;
            }
            // READ_gcode and READ_othercode call this with SystemID 1. Each call takes the reader
            // lock and repeats the connection check on its own.
            short ret = m_RemoteObj.GetSystemVar(SystemID, SystemStart, SystemEnd, out SystemVariable);
            rwLock.ReleaseReaderLock();
            return ret;
        }

        #endregion

        #region Tool offset

        /// <summary>
        /// 读取刀补偿参数标题
        /// </summary>
        /// <param name="OffsetTitle">刀补偿参数标题</param>
        /// <returns>执行状态</returns>
        public short READ_offset_title(out string[] OffsetTitle)
        {
            OffsetTitle = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Forwarded without a lock; the remote object's code is returned.
            short ret = m_RemoteObj.GetToolOffsetTitle(out OffsetTitle);
            return ret;
        }

        /// <summary>
        /// 读取刀补偿数目
        /// </summary>
        /// <param name="Count">刀补偿数目</param>
        /// <returns>执行状态</returns>
        public short READ_offset_count(out short Count)
        {
            Count = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Count is a short filled by the remote object; it stays 0 when the connection check
            // fails.
            short ret = m_RemoteObj.GetToolOffsetCount(out Count);
            return ret;
        }

        /// <summary>
        /// 读取刀补偿参数范围
        /// </summary>
        /// <param name="OffsetData">刀补偿参数</param>
        /// <returns>执行状态</returns>
        public short READ_offset_all(out double[][] OffsetData)
        {
            OffsetData = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Reads every offset row in one call, returned as a jagged array.
            short ret = m_RemoteObj.GetToolOffsetAllData(out OffsetData);
            return ret;
        }

        /// <summary>
        /// 读取刀补偿参数范围
        /// </summary>
        /// <param name="StartNumber">起始编号</param>
        /// <param name="EndNumber">结束编号</param>
        /// <param name="OffsetData">刀补偿参数</param>
        /// <returns>执行状态</returns>
        public short READ_offset_scope(short StartNumber, short EndNumber, out double[][] OffsetData)
        {
            OffsetData = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Short start and end numbers go unchanged to the same call READ_offset_single uses.
            short ret = m_RemoteObj.GetToolOffsetData(StartNumber, EndNumber, out OffsetData);
            return ret;
        }

        /// <summary>
        /// 读取单刀刀补偿参数
        /// </summary>
        /// <param name="ofNumber">刀补值编号</param>
        /// <param name="OffsetData">刀补偿参数</param>
        /// <returns>执行状态</returns>
        public short READ_offset_single(short ofNumber, out double[] OffsetData)
        {
            OffsetData = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            double[][] Data = null;
            // Reads the one-entry range ofNumber to ofNumber and copies row 0 into a new array. On
            // success with null data, OffsetData stays null while the code is 0.
            short ret = m_RemoteObj.GetToolOffsetData(ofNumber, ofNumber, out Data);
            if (ret == 0)
            {
                if (Data != null)
                {
                    OffsetData = new double[Data[0].Length];
                    Data[0].CopyTo(OffsetData, 0);
                }
            }
            return ret;
        }

        /// <summary>
        /// 写入刀补偿参数
        /// </summary>
        /// <param name="OffsetData">刀补偿参数</param>
        /// <returns>执行状态</returns>
        public short WRITE_offset_all(double[][] OffsetData)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Writes rows 0 through Length-1, so 10 rows cover 0 to 9. A null OffsetData throws
            // NullReferenceException here, after the connection check.
            short ret = m_RemoteObj.SetToolOffsetData(0, (short)(OffsetData.Length - 1), OffsetData);
            return ret;
        }

        /// <summary>
        /// 写入单刀补偿参数
        /// </summary>
        /// <param name="ofNumber">刀补值编号</param>
        /// <param name="OffsetData">刀补偿参数</param>
        /// <returns>执行状态</returns>
        public short WRITE_offset_single(short ofNumber, double[] OffsetData)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Copies the values into a one-row jagged array and writes the range ofNumber to
            // ofNumber, matching the single read above.
            double[][] Data = new double[1][];
            Data[0] = new double[OffsetData.Length];
            OffsetData.CopyTo(Data[0], 0);
            short ret = m_RemoteObj.SetToolOffsetData(ofNumber, ofNumber, Data);
            return ret;
        }

        #endregion

        #region OPLog

        /// <summary>
        /// 读取NC认证软件工号OPLog资料
        /// </summary>
        /// <param name="OPLog">OPLog资料</param>
        /// <param name="count">OPLog笔数</param>
        /// <returns>执行状态</returns>
        public short READ_nc_OPLog(out string[] OPLog, ref int count)
        {
            // count is ref: a failed check sets it to 0, otherwise the caller's value goes to the
            // remote object, which may change it.
            OPLog = null;
            if (!IsConnected)
            {
                count = 0;
                return (short)ErrorCode.SocketError;
            }
            short ret = m_RemoteObj.READ_nc_OPLog(out OPLog, ref count);
            return ret;
        }

        #endregion

        #region NC操作

        /// <summary>
        /// 指定启动档案
        /// </summary>
        /// <param name="NcName">档案名称</param>
        /// <returns>执行状态</returns>
        public short WRITE_nc_main(string NcName)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // No status is taken from AssignMainProgram, and this method returns 0 whenever the
            // connection check passed.
            m_RemoteObj.AssignMainProgram(NcName);
            return 0;
        }

        #endregion

        #region File Operation

        /// <summary>
        /// 上传软件版本
        /// </summary>
        /// <param name="Source">本地路径及档名</param>
        /// <returns>执行状态</returns>
        public short UPLOAD_software(string Source)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Only the file name is kept, behind the prefix "Software.", so C:\pkg\app.bin becomes
            // Software.app.bin. Path.Combine with an empty first part returns that name unchanged.
            string Destination = "Software." + System.IO.Path.GetFileName(Source);
            short ret = m_RemoteObj.UploadSoftware(Source, System.IO.Path.Combine("", Destination));
            return ret;
        }

        /// <summary>
        /// 上传PLC Ladder档案
        /// </summary>
        /// <param name="Source">本地路径及档名</param>
        /// <returns>执行状态</returns>
        public short UPLOAD_plc_file(string Source)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Only the file name of Source is kept: C:\lad\main.lad is sent to
            // Tmp\Ladder\main.lad.
            short ret = m_RemoteObj.UploadPlcFile(Source, System.IO.Path.Combine("Tmp\\Ladder", System.IO.Path.GetFileName(Source)));
            return ret;
        }

        /// <summary>
        /// 上传参数档案
        /// </summary>
        /// <param name="Source">本地路径及档名</param>
        /// <returns>执行状态</returns>
        public short UPLOAD_param_file(string Source)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Same naming rule as the ladder upload, with Tmp\Parameter as the target folder.
            short ret = m_RemoteObj.UploadParamFile(Source, System.IO.Path.Combine("Tmp\\Parameter", System.IO.Path.GetFileName(Source)));
            return ret;
        }

        #endregion

        #region NC File

        /// <summary>
        /// 读取NC程式指针
        /// </summary>
        /// <param name="BlkPointer">NC程式指针</param>
        /// <returns>执行状态</returns>
        public short READ_nc_pointer(out int BlkPointer)
        {
            BlkPointer = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The line number is read as a property, with no separate status code.
            BlkPointer = m_RemoteObj.CurrentLineNo;
            return 0;
        }

        /// <summary>
        /// 读取NC当前执行程式内容
        /// </summary>
        /// <param name="Block">程式内容</param>
        /// <returns>执行状态</returns>
        public short READ_nc_current_block(out string Block)
        {
            Block = "";
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The connection check still runs, and may connect, before NotSupported is returned
            // with Block left empty.
            return (short)ErrorCode.NotSupported;
        }

        /// <summary>
        /// 读取CNC内存容量
        /// </summary>
        /// <param name="FreeSpace">剩余内存容量 (Byte)</param>
        /// <returns>执行状态</returns>
        public short READ_nc_freespace(out long FreeSpace)
        {
            FreeSpace = 0;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Reads the NcFreeSpace property, while READ_CncFreeSpace goes through GetCncFreeSpace
            // and returns that call's code.
            FreeSpace = m_RemoteObj.NcFreeSpace;
            return 0;
        }

        /// <summary>
        /// 读取资料夹列表
        /// </summary>
        /// <param name="NcList">档案资料</param>
        /// <returns>执行状态</returns>
        public short READ_nc_mem_list(out string[][] NcList)
        {
            NcList = null;
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            short ret;
            // Server mode looks up the NcFiles directory first, and a null path gives CNCBusy.
            // In-process mode lists with an empty path through GetCncDirFilesInfo.
            if (IsNeedRemoteServer)
            {
                string Path = m_RemoteObj.NcGetDirs("NcFiles");
                if (Path == null)
                {
                    return (short)ErrorCode.CNCBusy;
                }
                ret = m_RemoteObj.GetCncDirFiles(Path, out NcList);
            }
            else
            {
                ret = m_RemoteObj.GetCncDirFilesInfo("", out NcList);
            }
            return ret;
        }

        /// <summary>
        /// 上传档案
        /// </summary>
        /// <param name="Source">实际的PC路径及档名</param>
        /// <returns>执行状态</returns>
        public short UPLOAD_nc_mem(string Source)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Only the file name of Source is kept: D:\prog\O1000 is sent to Tmp\NcFiles\O1000.
            short ret = m_RemoteObj.UploadNCFile(Source, System.IO.Path.Combine("Tmp\\NcFiles", System.IO.Path.GetFileName(Source)));
            return ret;
        }

        /// <summary>
        /// 下载档案
        /// </summary>
        /// <param name="Source">实际备份的NC路径及档名</param>
        /// <param name="Destination">下载到PC路径(不包含档名)</param>
        /// <returns>执行状态</returns>
        public short DOWNLOAD_nc_mem(string Source, string Destination)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // The local path is Destination combined with the whole Source, so D:\bak and O1000
            // give D:\bak\O1000. Leading separators are trimmed first, or Path.Combine would take
            // a rooted Source such as \NcFiles\O1000 unchanged and drop Destination.
            short ret = m_RemoteObj.DownloadNCFile(Source, System.IO.Path.Combine(Destination, Source.TrimStart('\\', '/')));
            return ret;
        }

        /// <summary>
        /// 删除档案
        /// </summary>
        /// <param name="Filename">档案</param>
        /// <returns>执行状态</returns>
        public short DEL_nc_mem(string Filename)
        {
            if (!IsConnected)
            {
                return (short)ErrorCode.SocketError;
            }
            // Resolves the NcFiles directory in both modes; a null path gives CNCBusy before
            // anything is deleted.
            string Path = m_RemoteObj.NcGetDirs("NcFiles");
            if (Path == null)
            {
                return (short)ErrorCode.CNCBusy;
            }
            // Only the file name part of Filename is kept and joined to that directory, so
            // "sub\O1000" deletes O1000 directly inside it.
            short ret = m_RemoteObj.DelCncFile(System.IO.Path.Combine(Path, System.IO.Path.GetFileName(Filename)));
            return ret;
        }


        /// <summary>
        /// 下载文件是否完成
        /// </summary>
        /// <returns>True/False</returns>
        public bool isFileDownloadDone
        {
            get
            {
                if (!IsConnected)
                {
                    return false;
                }
                // Each progress and status property runs the full connection check, so a polling
                // loop runs IsConnected on every read, plus a controller Connect call in
                // in-process mode.
                return m_RemoteObj.FileDownloadDone;

            }
        }

        /// <summary>
        /// 下载文件操作结果(isFileDownloadDone为True后才能读取)
        /// </summary>
        /// <returns>操作结果</returns>
        public short FileDownloadErrorCode
        {
            get
            {
                if (!IsConnected)
                {
                    // SocketError on a failed check; otherwise the remote object's stored code for
                    // the last download.
                    return (short)ErrorCode.SocketError;
                }
                return m_RemoteObj.FileDownloadErrorCode;

            }
        }

        /// <summary>
        /// 下载文件总进度
        /// </summary>
        /// <returns></returns>
        public uint FileDownloadTotalProgress
        {
            get
            {
                if (!IsConnected)
                {
                    // 0 when not connected, the same value as no progress.
                    return 0;
                }
                return m_RemoteObj.FileDownloadTotalProgress;

            }
        }

        /// <summary>
        /// 下载文件当前进度
        /// </summary>
        /// <returns></returns>
        public uint FileDownloadCurrentProgress
        {
            get
            {
                if (!IsConnected)
                {
                    return 0;
                }
                // Same zero-on-failure rule as the total progress.
                return m_RemoteObj.FileDownloadCurrentProgress;

            }
        }

        /// <summary>
        /// 上传文件是否完成
        /// </summary>
        /// <returns>True/False</returns>
        public bool isFileUploadDone
        {
            get
            {
                if (!IsConnected)
                {
                    return false;
                }
                // False both when not connected and when the upload is not finished.
                return m_RemoteObj.FileUploadDone;

            }
        }

        /// <summary>
        /// 上传文件操作结果(isFileUploadDone为True后才能读取)
        /// </summary>
        /// <returns>操作结果</returns>
        public short FileUploadErrorCode
        {
            get
            {
                if (!IsConnected)
                {
                    return (short)ErrorCode.SocketError;
                }
                // SocketError on a failed check; otherwise the remote object's stored code for the
                // last upload.
                return m_RemoteObj.FileUploadErrorCode;

            }
        }

        /// <summary>
        /// 上传文件总进度
        /// </summary>
        /// <returns></returns>
        public uint FileUploadTotalProgress
        {
            get
            {
                if (!IsConnected)
                {
                    return 0;
                }
                // 0 when not connected, the same value as no progress.
                return m_RemoteObj.FileUploadTotalProgress;

            }
        }

        /// <summary>
        /// 上传文件当前进度
        /// </summary>
        /// <returns></returns>
        public uint FileUploadCurrentProgress
        {
            get
            {
                if (!IsConnected)
                {
                    return 0;
                }
                // Same zero-on-failure rule as the total upload progress.
                return m_RemoteObj.FileUploadCurrentProgress;

            }
        }

        #endregion

        #region Dipole Supported


        /// <summary>
        /// Static: it needs no instance or connection and calls the static method on
        /// CallenoRemoteObj directly, so it runs in this process even when instances use a child
        /// server.
        /// </summary>
        public static bool isDipoleSupported
            (string IPAddr, uint timeout)
        {
            return CallenoRemoteObj.IsDipoleSupported(IPAddr, timeout);
        }

        #endregion

        #endregion
    }
}
