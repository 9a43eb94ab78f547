using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.ServiceModel.Channels;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;

namespace LantaZo
{
    /// <summary>
    /// Provides serializable data members of the ClientMetrics class.
    /// </summary>
    public class ClientMetrics
    {
        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public string mode = "add-client-meta";
        /// <summary>
        /// Gets or sets the account_id.
        /// </summary>
        /// <value>
        /// The account_id.
        /// </value>
        public string account_id;
        /// <summary>
        /// Gets or sets the client_id.
        /// </summary>
        /// <value>
        /// The client_id.
        /// </value>
        public string client_id;
        /// <summary>
        /// Gets or sets the runtime.
        /// </summary>
        /// <value>
        /// The runtime.
        /// </value>
        public ulong runtime;
        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        /// <value>
        /// The interval.
        /// </value>
        public int interval;
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string version;
        /// <summary>
        /// Gets or sets the bandwidth.
        /// </summary>
        /// <value>
        /// The bandwidth.
        /// </value>
        public int bandwidth;
        /// <summary>
        /// Gets or sets the bandwidth used while active.
        /// </summary>
        /// <value>
        /// The bandwidth used while active.
        /// </value>
        public int bandwidth_active;
        /// <summary>
        /// Gets or sets the bandwidth used while idle.
        /// </summary>
        /// <value>
        /// The bandwidth used while idle.
        /// </value>
        public int bandwidth_idle;
        /// <summary>
        /// Gets or sets the os.
        /// </summary>
        /// <value>
        /// The os.
        /// </value>
        public string os;
        /// <summary>
        /// Gets or sets the dot_net.
        /// </summary>
        /// <value>
        /// The dot_net.
        /// </value>
        public string dot_net;
        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public string user;
        /// <summary>
        /// Gets or sets the computer.
        /// </summary>
        /// <value>
        /// The computer.
        /// </value>
        public string computer;
        /// <summary>
        /// Gets or sets the io_server.
        /// </summary>
        /// <value>
        /// The io_server.
        /// </value>
        public string io_server;
        /// <summary>
        /// Gets or sets the webdav_server.
        /// </summary>
        /// <value>
        /// The webdav_server.
        /// </value>
        public string webdav_server;
        /// <summary>
        /// Gets or sets the tsms_server.
        /// </summary>
        /// <value>
        /// The tsms_server.
        /// </value>
        public string tsms_server;
        /// <summary>
        /// Gets or sets the state of the computer.
        /// </summary>
        /// <value>
        /// The state of the computer.
        /// </value>
        public string computer_state;
        /// <summary>
        /// Gets or sets the state of the client.
        /// </summary>
        /// <value>
        /// The state of the client.
        /// </value>
        public string client_state;
        /// <summary>
        /// Gets or sets the devices.
        /// </summary>
        /// <value>
        /// The devices.
        /// </value>
        public List<DeviceMetrics> devices;
        /// <summary>
        /// Gets or sets a value indicating whether [force load device status].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force load device status]; otherwise, <c>false</c>.
        /// </value>
        public bool forceLoadDeviceStatus;

        /// <summary>
        /// Handler used to update the client state.
        /// </summary>
        /// <param name="newState">new state of the client.</param>
        public static void ClientState_Changed(string newState)
        {
            // Sets the process-wide state string that CurrentMetrics copies into client_state on
            // its next call. Nothing here synchronizes access, so a call racing with
            // CurrentMetrics reports either the old or the new value.
            ClientState.CurrentState = newState;
        }

        /// <summary>
        /// Current metricses the specified next interval.
        /// </summary>
        /// <param name="nextInterval">The next interval.</param>
        /// <returns>Client metrics.</returns>
        public static ClientMetrics CurrentMetrics(int nextInterval)
        {
            // Builds a snapshot of the client. This method makes three blocking HTTP requests, one
            // per server host name, and each can take up to the 5000 ms request timeout. That puts
            // a single call at roughly 15 seconds in the worst case.
            ClientMetrics result = new ClientMetrics();
            result.interval = nextInterval;
            // GetCurrent() returns null when no user record can be read, and the next line then
            // throws NullReferenceException. The caller needs a user record to exist before
            // calling this method.
            User u = User.GetCurrent();
            result.account_id = u.AccountUUID;
            result.client_id = u.ClientUUID;
            result.user = u.UserName_OS;
            result.computer = System.Environment.MachineName;
            // Seconds since the process started, truncated toward zero. For example, a process
            // started 1 h 2 min 3.7 s ago gives 3723. The cast to ulong assumes Now is later than
            // StartTime. If the clock is set back past the start time, the difference is negative
            // and the cast gives no meaningful value.
            result.runtime = (ulong)(DateTime.Now - System.Diagnostics.Process.GetCurrentProcess().StartTime).TotalSeconds;
            result.version = EndpointBehaviorHttpUserAgent.GetVersion();
            result.bandwidth = LantaZo.io.ioServiceClient.GetCurrentAvailableBandwidthBps();
            // The utilization values are scaled by 100 and truncated to an int. For example, 0.456
            // becomes 45. This suggests the source is a 0..1 fraction and the stored value is a
            // whole percentage.
            result.bandwidth_active = (int)(LantaZo.io.ioServiceClient.BandwidthPercentUtilization_Active * 100);
            result.bandwidth_idle = (int)(LantaZo.io.ioServiceClient.BandwidthPercentUtilization_Idle * 100);
            result.os = System.Environment.OSVersion.ToString();
            result.dot_net = System.Environment.Version.ToString();
            // Each host name field holds an empty string when its server can't be reached, because
            // GetHostName swallows the failure and returns "".
            result.io_server = GetHostName("https://io.vault.example");
            result.webdav_server = GetHostName("http://webdav.vault.example");
            result.tsms_server = GetHostName("https://tsms.vault.example");
            // Stored as the enum's name text rather than its numeric value.
            result.computer_state = ((LantaZo.io.ioServiceClient.Idle) ? ComputerState.Idle : ComputerState.Active).ToString();
            result.client_state = ClientState.CurrentState;
            result.devices = DeviceMetrics.CurrentMetrics();
            return result;
        }

        /// <summary>
        /// Gets the name of the host.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <returns>Host name of server if successful; otherwise an empty string.</returns>
        private static string GetHostName(string serverName)
        {
            // Returns "" on any failure, so callers can't tell an unreachable server from one that
            // answered with an empty body.
            string result = "";
            try
            {
                // The path is appended directly, so serverName must not end with a slash.
                // Otherwise the URL gets a double slash.
                HttpWebRequest webRequest = (WebRequest.Create(serverName + "/sg/v1/status/hostname.php") as HttpWebRequest);
                // A client certificate is attached only to https requests. The http server is
                // queried without one.
                if (serverName.StartsWith("https:"))
                {
                    ServerManager.SetServerCertificateValidationCallback();
                    // The stored certificate bytes are loaded with an empty password. If the
                    // current user is null, or the certificate can't be parsed, the general catch
                    // below logs the failure at ERROR.
                    webRequest.ClientCertificates.Add(new X509Certificate2(User.GetCurrent().Certificate, "", System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.DefaultKeySet));
                }
                // Bounds the wait for each host to 5 seconds, which in turn bounds how long
                // CurrentMetrics can block.
                webRequest.Timeout = 5000;
                webRequest.UserAgent = EndpointBehaviorHttpUserAgent.GetUserAgent();
                using (WebResponse response = webRequest.GetResponse())
                {
                    using (Stream webStream = response.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(webStream, Encoding.UTF8))
                        {
                            // Only the first line of the response body is kept. ReadLine returns
                            // null on an empty body, so the result can be null rather than "".
                            result = streamReader.ReadLine();
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Network and HTTP failures are expected when a server is offline, so they are
                // logged at WARN. Any other exception is logged at ERROR.
                ClientEntities.WriteLogEntry(EventLogLevel.WARN, "", ex);
            }
            catch (Exception ex)
            {
                ClientEntities.WriteLogEntry(EventLogLevel.ERROR, "", ex);
            }
            return result;
        }
    }

    /// <summary>
    /// Provides shared client state data.
    /// </summary>
    static class ClientState
    {
        /// <summary>
        /// Gets or sets the state of the current.
        /// </summary>
        /// <value>
        /// The state of the current.
        /// </value>
        public static string CurrentState = "";
    }

    /// <summary>
    /// Provides serializable data members of the ClientMetricsResult class.
    /// </summary>
    public class ClientMetricsResult
    {
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        public ClientMessage message;
        /// <summary>
        /// Gets or sets the device status list.
        /// </summary>
        /// <value>
        /// The device status list.
        /// </value>
        public List<DeviceInfo> deviceStatusList;
    }

    /// <summary>
    /// Provides serializable data members of the DeviceInfo class.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        /// <value>
        /// The device id.
        /// </value>
        public string deviceId;
        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public LantaZo.sms.deviceType deviceType;
        /// <summary>
        /// Gets or sets the last update of the FSCR.
        /// </summary>
        /// <value>
        /// The last update of the FSCR.
        /// </value>
        public int lastFscrUpdate;
        /// <summary>
        /// Gets or sets the shuttle drive status list.
        /// </summary>
        /// <value>
        /// The shuttle drive status list.
        /// </value>
        public List<ShuttleDriveInfo> shuttleDriveStatusList;

        /// <summary>
        /// Gets the last update of the FSCR.
        /// </summary>
        /// <value>
        /// The last update of the FSCR.
        /// </value>
        public DateTime LastFscrUpdate
        {
            get
            {
                // Treats the field as seconds since 1970-01-01 and returns a DateTime whose Kind
                // is Unspecified. For example, 86400 gives 1970-01-02 00:00:00. An int holds this
                // count only up to the year 2038.
                return new DateTime(1970, 1, 1).AddSeconds(lastFscrUpdate);
            }
        }
    }

    /// <summary>
    /// Provides serializable data members of the ShuttleDriveInfo class.
    /// </summary>
    public class ShuttleDriveInfo
    {
        /// <summary>
        /// Gets or sets the shuttle drive id.
        /// </summary>
        /// <value>
        /// The shuttle drive id.
        /// </value>
        public string shuttleDriveId;
        /// <summary>
        /// Gets or sets the drive id.
        /// </summary>
        /// <value>
        /// The drive id.
        /// </value>
        public string driveId;
        /// <summary>
        /// Gets or sets the shuttle drive status.
        /// </summary>
        /// <value>
        /// The shuttle drive status.
        /// </value>
        public LantaZo.sms.shuttleDriveStatusType shuttleDriveStatus;
        /// <summary>
        /// Gets or sets the trackingOut.
        /// </summary>
        /// <value>
        /// The trackingOut.
        /// </value>
        public string trackingOut;
        /// <summary>
        /// Gets or sets the trackingIn.
        /// </summary>
        /// <value>
        /// The trackingIn.
        /// </value>
        public string trackingIn;
    }

    /// <summary>
    /// Provides serializable data members of the ClientMessage class.
    /// </summary>
    public class ClientMessage
    {
        /// <summary>
        /// Gets or sets the URL to navigate.
        /// </summary>
        /// <value>
        /// The URL to navigate.
        /// </value>
        public string url;
        /// <summary>
        /// Gets or sets the max idle seconds.
        /// </summary>
        /// <value>
        /// The max idle seconds.
        /// </value>
        public int maxIdleSeconds;
        /// <summary>
        /// Gets or sets the display seconds.
        /// </summary>
        /// <value>
        /// The display seconds.
        /// </value>
        public int displaySeconds;
        /// <summary>
        /// Gets or sets the title of the message window.
        /// </summary>
        /// <value>
        /// The title of the window.
        /// </value>
        public string title;
        /// <summary>
        /// Gets or sets the display style.
        /// </summary>
        /// <value>
        /// The display style.
        /// </value>
        public ClientMessageDisplayStyle displayStyle;
        /// <summary>
        /// Gets or sets the window positioning.
        /// </summary>
        /// <value>
        /// The window positioning.
        /// </value>
        public ClientMessageWindowPosition windowPositioning;
        /// <summary>
        /// Gets or sets the height of the window.
        /// </summary>
        /// <value>
        /// The height of the window.
        /// </value>
        public int windowHeight;
        /// <summary>
        /// Gets or sets the width of the window.
        /// </summary>
        /// <value>
        /// The width of the window.
        /// </value>
        public int windowWidth;
        /// <summary>
        /// Gets or sets the window X coordinate.
        /// </summary>
        /// <value>
        /// The window X coordinate.
        /// </value>
        public int windowX;
        /// <summary>
        /// Gets or sets the window Y coordinate.
        /// </summary>
        /// <value>
        /// The window Y coordinate.
        /// </value>
        public int windowY;
    }

    /// <summary>
    /// Provides event data for the ClientMessageListEventHandler delegate.
    /// </summary>
    public class ClientMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ClientMessageEventArgs class.
        /// </summary>
        /// <param name="messageData">The client message data.</param>
        public ClientMessageEventArgs(ClientMessage messageData)
        {
            // Stores the message as given. It may be null.
            this.MessageData = messageData;
        }

        /// <summary>
        /// Gets or sets the MessageData.
        /// </summary>
        /// <value>
        /// The MessageData.
        /// </value>
        public ClientMessage MessageData { get; private set; }
    }

    /// <summary>
    /// Provides event data for the DeviceInfoList delegate.
    /// </summary>
    public class DeviceInfoListEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the DeviceInfoListEventArgs class.
        /// </summary>
        /// <param name="deviceInfoList">The device info list.</param>
        public DeviceInfoListEventArgs(List<DeviceInfo> deviceInfoList)
        {
            // Stores the caller's list reference. Later changes to that list are visible through
            // this property.
            this.DeviceInfoList = deviceInfoList;
        }

        /// <summary>
        /// Gets or sets the DeviceInfoList.
        /// </summary>
        /// <value>
        /// The DeviceInfoList.
        /// </value>
        public List<DeviceInfo> DeviceInfoList { get; private set; }
    }
}
