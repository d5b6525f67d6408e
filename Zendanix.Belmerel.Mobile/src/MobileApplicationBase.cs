/*
 * Abstract mobile application base that extends BelmerelApplicationBase and leaves platform work
 * to subclasses through abstract members: user data, error log, settings, screen lock,
 * orientation, device info, view lookup and power. Initialize loads device info once, under a
 * lock, from OnGetMobileDeviceInfo. The Current* properties read that cached info and fall back to
 * None or null until it is loaded. Entries added through AddNavigationHistory are written into the
 * crash log that HandleUnhandledException builds and appends with AppendLogFile.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using Zendanix.Belmerel.Shared;
using Zendanix.Belmerel.Mobile.UserAccountData;
using System.Text;
namespace Zendanix.Belmerel.Mobile {
	public abstract class MobileApplicationBase : BelmerelApplicationBase {
		/// <summary>
		/// Guards only the one-time load in Initialize; the Current* getters read _mobileDeviceInfo
		/// without taking it.
		/// </summary>
		protected object _mobileDeviceInfo_lock = new object();
		/// <summary>
		/// Null until Initialize stores the platform's result; every Current* property checks it
		/// first.
		/// </summary>
		protected MobileDeviceInfo _mobileDeviceInfo;
		/// <summary>
		/// Shares one slot with BelmerelApplicationBase.Current. The getter casts, so it throws if that
		/// slot holds an app that is not a MobileApplicationBase.
		/// </summary>
		public static MobileApplicationBase Current
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return (MobileApplicationBase)BelmerelApplicationBase.Current;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				BelmerelApplicationBase.Current = value;
			}
		}
		protected MobileApplicationBase() : base () {
		}
		
		public abstract Task<UserInfo> GetUserInfo();
		public abstract Task<List<Contact>> GetContacts();
		public abstract Task<List<Account>> GetAccounts();
		public abstract Task<Stream> GetErrorLog();
		public abstract Task ClearErrorLog();
		public abstract Task SetAppFailedFlag();
		public abstract Task ClearAppFailedFlag();
		public abstract Task<bool> DidAppFailed();
		public abstract string SSID {
			get;
		}
		protected abstract IDictionary<string, Object> State
		{
			get;
		}
		public abstract IDictionary<string, Object> LocalSettings
		{
			get;
		}
		public abstract IDictionary<string, Object> RoamingSettings
		{
			get;
		}
		public abstract Task RequestScreenLockPrevent();
		public abstract Task ReleaseScreenLockPrevent();
		public abstract Task<ScreenOrientationEnum> GetCurrentScreenOrientation();
		/// <summary>
		/// Base initialization runs first. The null check inside the lock means a repeat call keeps
		/// the first device info instead of asking the platform again.
		/// </summary>
		public override void Initialize() {
			base.Initialize();
			lock (_mobileDeviceInfo_lock) {
				if (_mobileDeviceInfo == null) {
					_mobileDeviceInfo = OnGetMobileDeviceInfo().Sync<MobileDeviceInfo>();
				}
			}
		}
		
		private List<string> _navigationHistory = new List<string>();
		public virtual void AddNavigationHistory(string msg) {
			_navigationHistory.Add(msg);
		}
		/// <summary>
		/// Returns a copy, so changes a caller makes to the list cannot alter the history the crash
		/// log reads.
		/// </summary>
		public List<string> GetNavigationHistory() {
			return new List<string>(_navigationHistory);
		}
		/// <summary>
		/// With a null exception, the base result is returned unchanged. Otherwise a log is built
		/// with a header, the exception details from CreateExceptionLog, the stack trace, a
		/// blank-line gap and one line per navigation entry in the order added, and it is appended
		/// to the log file.
		/// </summary>
		public override bool HandleUnhandledException(Exception exceptionObject) {
			bool handled = base.HandleUnhandledException(exceptionObject);
			if (exceptionObject != null) {
				StringBuilder logmessage = new StringBuilder();
				// Arguments map to placeholders as {0} timestamp in round-trip "O" format, {1}
				// version and {2}-{4} newlines, giving "Date: …", "App version: …" and
				// "Exceptions:" each on its own line.
				logmessage.Append(string.Format("Date: {0}{2}App version: {1}{3}Exceptions:{4}", new object[] {
					DateTime.Now.ToString("O"),
					ApplicationVersionInfo,
					Environment.NewLine,
					Environment.NewLine,
					Environment.NewLine
				}));
				base.CreateExceptionLog(logmessage, exceptionObject);
				logmessage.Append(string.Format("Stack trace:{1}{0}", exceptionObject.StackTrace, Environment.NewLine));
				logmessage.AppendLine();
				logmessage.AppendLine();
				logmessage.AppendLine("Navigation history:");
				foreach (string h in this._navigationHistory) {
					logmessage.AppendLine(string.Format("{0}", h));
				}
				logmessage.AppendLine();
				logmessage.AppendLine();
				BelmerelTask.Sync(
				delegate {
					return this.AppendLogFile(logmessage.ToString());
				});
				// Once the log has been written, the exception counts as handled whatever the base
				// class returned.
				handled = true;
			}
			return handled;
		}
		
		protected abstract Task<MobileDeviceInfo> OnGetMobileDeviceInfo();
		/// <summary>
		/// Returns None until device info is loaded, or when the platform reports no mode.
		/// </summary>
		public virtual UserInteractionModeEnum CurrentUserInteractionMode
		{
			get {
				if ((_mobileDeviceInfo == null)
							|| !_mobileDeviceInfo.UserInteractionMode.HasValue) {
					return UserInteractionModeEnum.None;
				}
				else {
					return _mobileDeviceInfo.UserInteractionMode.Value;
				}
			}
		}

		/// <summary>
		/// Same fallback as CurrentUserInteractionMode: None when device info or its DeviceForm
		/// value is missing.
		/// </summary>
		public virtual DeviceFormEnum CurrentDeviceForm
		{
			get {
				if ((_mobileDeviceInfo == null)
							|| !_mobileDeviceInfo.DeviceForm.HasValue) {
					return DeviceFormEnum.None;
				}
				else {
					return _mobileDeviceInfo.DeviceForm.Value;
				}
			}
		}

		/// <summary>
		/// None when device info is not loaded or has no DevicePlatform value.
		/// </summary>
		public virtual DevicePlatformEnum CurrentDevicePlatform
		{
			get {
				if ((_mobileDeviceInfo == null)
							|| !_mobileDeviceInfo.DevicePlatform.HasValue) {
					return DevicePlatformEnum.None;
				}
				else {
					return _mobileDeviceInfo.DevicePlatform.Value;
				}
			}
		}

		/// <summary>
		/// Has no None fallback: null before device info loads, otherwise ScreenSize as stored,
		/// which may itself be null.
		/// </summary>
		public virtual double? CurrentScreenSize
		{
			get {
				if ((_mobileDeviceInfo == null)) {
					return null;
				}
				else {
					return _mobileDeviceInfo.ScreenSize;
				}
			}
		}

		/// <summary>
		/// Public entry point; the platform subclass does the lookup in OnFindViewTypeByID.
		/// </summary>
		public Task<Type> FindViewTypeByID(string viewid, Assembly assembly) {
			return OnFindViewTypeByID(viewid, assembly);
		}
		protected abstract Task<Type> OnFindViewTypeByID(string viewid, Assembly assembly);
		/// <summary>
		/// Forwards to the platform's OnGetPowerInfoAsync.
		/// </summary>
		public Task<PowerInfo> GetPowerInfoAsync() {
			return OnGetPowerInfoAsync();
		}
		
		protected abstract Task<PowerInfo> OnGetPowerInfoAsync();
	}
}
