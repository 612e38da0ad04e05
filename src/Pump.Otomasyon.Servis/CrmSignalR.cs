/*
 * Keeps one shared SignalR hub connection for the station and pushes notifications through it.
 * CrmSignalRConnect stores the distributor id, station id and station name, then starts a
 * low-priority background thread that runs CrmBildirim. CrmBildirim connects only when the
 * connection is disconnected, registers the "flush" handler and publishes a startup message.
 * CrmDataSend wraps a message and its two enum codes in SignalRResultNotify, serializes it to JSON
 * and publishes it under DistributorId. It therefore relies on the ids that CrmSignalRConnect has
 * set.
 */
using System;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using System.Threading;
using System.Web.Script.Serialization;
using System.IO;
using System.ComponentModel;
namespace Pump.Otomasyon.Servis {
	public static class CrmSignalR {
		/// <summary>
		/// Built from the CrmHubAdresi setting when the class is first used. Every method shares
		/// this one connection.
		/// </summary>
		public static HubConnection hubConnectionCrmMessage = new HubConnection(Properties.Settings.Default.CrmHubAdresi);
		/// <summary>
		/// Replaced by CreateHubProxy in CrmBildirim when it connects. Until then, CrmDataSend
		/// invokes through this proxy.
		/// </summary>
		public static IHubProxy serverHub = new HubProxy(hubConnectionCrmMessage, "DravidorNotificationHub");
		public static string DistributorId { get; set; }
		public static string StationId { get; set; }
		public static string StationName { get; set; }
		public static void CrmSignalRConnect(string distributorId, string stationId, string stationName) {
			try {
				DistributorId = distributorId;
				StationId = stationId;
				StationName = stationName;
				// Connecting runs off the caller's thread because CrmBildirim blocks on
				// Start().Wait(). As a background thread, it does not keep the process alive on
				// exit.
				Thread thr = new Thread(CrmBildirim);
				thr.IsBackground = true;
				thr.Priority = ThreadPriority.Lowest;
				thr.Start();
			}
			catch (Exception) {
			}

		}
		internal static void CrmBildirim() {
			try {
				// In any state other than Disconnected the whole block is skipped, so a call while
				// connecting or connected sends no second startup message.
				if (hubConnectionCrmMessage.State == ConnectionState.Disconnected) {
					serverHub = hubConnectionCrmMessage.CreateHubProxy("DravidorNotificationHub");
					serverHub.On<dynamic>("flush", message => {
						DegerYaz(message);
					});
					// Blocks until the connection is up. If it fails, the exception goes to the
					// catch below, and the startup Publish is never sent.
					hubConnectionCrmMessage.Start().Wait();
					hubConnectionCrmMessage.ConnectionId = DistributorId;
					serverHub.Invoke("Publish", "Software|" + StationId + "|Program Açıldı", DistributorId);
				}
			}
			catch (Exception ex) {
				// The log entry is appended to SignalRLog.txt, resolved against the current
				// working directory, with a timestamp and the exception message.
				string yaz = "Hata No:00004 - CRM Message - " + System.DateTime.Now + "\n";
				yaz += "Hata Mesajı  :" + ex.Message + "\n";
				yaz += "--------------------------------------------------------------------\n";
				File.AppendAllText("SignalRLog.txt", yaz);
			}
		}

		/// <summary>
		/// StationId, StationName and DistributorId come from the last CrmSignalRConnect call and
		/// are null before it. The Task returned by Invoke is not waited on, so the empty catch
		/// only sees exceptions thrown before Invoke returns.
		/// </summary>
		public static void CrmDataSend(string messageGuidId, string message, MyNotifyStatusIcon notifyStatusIcon,MyNotifyEnum notifyEnum) {
			try {
				SignalRResultNotify sonuc = new SignalRResultNotify();
				sonuc.StationId = StationId;
				sonuc.StationName = StationName;
				sonuc.DistributorId = DistributorId;
				sonuc.Result.NotifyStatusIcon = notifyStatusIcon;
				sonuc.Result.MessageType = notifyEnum;
				sonuc.Result.Message = message;
				sonuc.Result.MessageId = messageGuidId;
				var data = new JavaScriptSerializer().Serialize(sonuc);
				Thread.Sleep(100);
				serverHub.Invoke("Publish", data, DistributorId);
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Numbering starts at 1, so the default value 0 is not a named member; the same holds for
		/// MyNotifyEnum.
		/// </summary>
		public enum MyNotifyStatusIcon {
			[Description("Basarili")]
			Successful = 1,
			[Description("Bilgilendirme")]
			Info = 2,
			[Description("Uyari")]
			Warning = 3,
			[Description("Hata")]
			Error = 4

		};

		public enum MyNotifyEnum {
			[Description("Ariza")]
			Failure = 1,
			[Description("Bildirim")]
			Notice = 2,
			[Description("Alarm")]
			Alert = 3
		};

		public class SignalRResultNotify {
			public SignalRResultNotify() {
				// Result is created here so that CrmDataSend can set its fields straight away
				// without a null check.
				this.Result = new ResultData();
			}
			public string DistributorId { get; set; }
			public string StationId { get; set; }
			public string StationName { get; set; }
			public ResultData Result { get; set; }
		}
		public class ResultData {
			public string MessageId { get; set; }
			public string Message { get; set; }
			public CrmSignalR.MyNotifyStatusIcon NotifyStatusIcon { get; set; }
			public MyNotifyEnum MessageType { get; set; }
		}
		public static void DegerYaz(string deger) {
		}
	}
}
