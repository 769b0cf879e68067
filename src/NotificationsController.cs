using System;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
using VoxelBusters.NativePlugins;
using Random = UnityEngine.Random;

/// <summary>
/// Singleton that schedules the offline-earnings and daily-reward local notifications and counts
/// how often each one is used to open the app.
/// </summary>
public class NotificationsController : MonoSingleton<NotificationsController> {
	CrossPlatformNotification Event;
	// The app opens from the notification scheduled before this launch replaced it.
	string _launchOfflineID;
	protected override void Awake()
	{
		base.Awake();
		
		NPBinding.NotificationService.RegisterNotificationTypes (NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
		
		// Cancel before scheduling so that every launch leaves at most one pending
		// offline-earnings notification, using the ID saved from the previous launch.
		_launchOfflineID = PersistenceEngine.Instance.OfflineEarningsLocalNotificationID;
		UnscheduleOfflineEarningNotification();
		ScheduleOfflineEarningNotification();
		
		
	}

	
	void OnEnable ()
	{
		NotificationService.DidFinishRegisterForRemoteNotificationEvent		+= DidFinishRegisterForRemoteNotificationEvent;
		NotificationService.DidLaunchWithLocalNotificationEvent				+= DidLaunchWithLocalNotificationEvent;
		NotificationService.DidLaunchWithRemoteNotificationEvent			+= DidLaunchWithRemoteNotificationEvent;
		NotificationService.DidReceiveLocalNotificationEvent				+= DidReceiveLocalNotificationEvent;
		NotificationService.DidReceiveRemoteNotificationEvent				+= DidReceiveRemoteNotificationEvent;
	}
	
	void OnDisable ()
	{
		NotificationService.DidFinishRegisterForRemoteNotificationEvent		-= DidFinishRegisterForRemoteNotificationEvent;
		NotificationService.DidLaunchWithLocalNotificationEvent				-= DidLaunchWithLocalNotificationEvent;
		NotificationService.DidLaunchWithRemoteNotificationEvent			-= DidLaunchWithRemoteNotificationEvent;
		NotificationService.DidReceiveLocalNotificationEvent				-= DidReceiveLocalNotificationEvent;
		NotificationService.DidReceiveRemoteNotificationEvent				-= DidReceiveRemoteNotificationEvent;
	}
	
	void DidReceiveRemoteNotificationEvent(CrossPlatformNotification _notification)
	{
	}
	
	void DidReceiveLocalNotificationEvent(CrossPlatformNotification _notification)
	{
	}
	
	void DidLaunchWithRemoteNotificationEvent(CrossPlatformNotification _notification)
	{
	}
	
	/// <summary>
	/// The handler only stores the notification and defers the work by 5 seconds. notificationEvent
	/// reads Event, so a second launch notification inside that window replaces the one that gets
	/// counted.
	/// </summary>
	void DidLaunchWithLocalNotificationEvent(CrossPlatformNotification _notification){
		Event = _notification;
		// Invoke looks the method up by name, so renaming notificationEvent silently stops the
		// counting.
		Invoke("notificationEvent", 5f);
	}

	void notificationEvent(){
		// Any notification matching neither offline-earnings ID (this launch's or the one it
		// replaced) is counted as a daily-reward open.
		if (_launchOfflineID == Event.GetNotificationID() || PersistenceEngine.Instance.OfflineEarningsLocalNotificationID == Event.GetNotificationID()) {
			PersistenceEngine.Instance.OfflineEarningsNotificationOpenCount += 1;
			GameAnalytics.NewDesignEvent("Notification:OfflineEarning:" + PersistenceEngine.Instance.OfflineEarningsNotificationOpenCount);
		} else {
			PersistenceEngine.Instance.DailyRewardNotificationOpenCount += 1;
			GameAnalytics.NewDesignEvent("Notification:DailyReward:" + PersistenceEngine.Instance.DailyRewardNotificationOpenCount);
		}
	}

	void DidFinishRegisterForRemoteNotificationEvent ( string _deviceToken, string _error )
	{
	}

	/// <summary>
	/// Builds the notification without scheduling it. The fire date is computed from local time
	/// when this is called, not when it is scheduled.
	/// </summary>
	private CrossPlatformNotification CreateNotification(long fireAfterSec,eNotificationRepeatInterval repeatInterval,string message)
	{
		//------------ Custom data that you want to pass to notification msg
		/// Note developer have to populate all the data that they want to pass through this object. There are no default populated keys.
		/// These keys can be used to take appropriate action when notification is received.
		IDictionary _userInfo					= new Dictionary <string, string>();
		_userInfo["data"]						= "add what is required";
		
		//------------ Setting up platform specific properties
		// iOS
		CrossPlatformNotification.iOSSpecificProperties _iOSProperties = new CrossPlatformNotification.iOSSpecificProperties();
		_iOSProperties.HasAction = true;
		_iOSProperties.AlertAction = message;
		
		// Android
		CrossPlatformNotification.AndroidSpecificProperties _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
		_androidProperties.ContentTitle = "Tricks";
		
		//------------ Schedule simple local notification.
		CrossPlatformNotification _notification = new CrossPlatformNotification()
		{
			AlertBody				= message,
			FireDate				= DateTime.Now.AddSeconds (fireAfterSec),	// Local notification will be fired after fireAfterSec seconds.
			RepeatInterval			= repeatInterval,							// Repeat notification.
			UserInfo				= _userInfo,								// All the data that you want to pass, when notification is fired. 
			iOSProperties			= _iOSProperties,							// Supply iOS specific property object.
			AndroidProperties		= _androidProperties						// Supply Android specific property object.
		};
		return _notification;
	}
		

	/// <summary>
	/// A positive amount announces coins, zero announces a bike and a negative amount announces a
	/// character. The notification fires once, 24 hours from now.
	/// </summary>
	public void ScheduleDailyRewardNotification(int amount)
	{
		int fireAfterSec = 24 * 60 * 60; // amount of seconds in 24 hours
		string msgText;
		if (amount > 0) {
			msgText = "Your Daily Reward is now available! Come and collect your $" + amount + "!";
		} else if (amount == 0) {
			msgText = "Unlock your Brand New Bike!";
		} else {
			msgText = "Unlock your Brand New Character!";
		}
		CrossPlatformNotification notification = CreateNotification (fireAfterSec,eNotificationRepeatInterval.NONE,msgText);
		
		// Only the latest ID is stored, so UnscheduleDailyRewardNotification cancels only the most
		// recent daily-reward notification.
		PersistenceEngine.Instance.DailyRewardLocalNotificationID = NPBinding.NotificationService.ScheduleLocalNotification(notification);
	}

	/// <summary>
	/// Inside 15:00 to 19:00 local time the delay is 36 hours. Otherwise the time until 15:00
	/// tomorrow is added. For example, at 10:00 that adds 29 hours, for a 65-hour delay.
	/// </summary>
	public void ScheduleOfflineEarningNotification()
	{
		int fireAfterSec = 60 * 60 * 36; // amount of seconds in 36 hours
		int secToNextReward = fireAfterSec;
		TimeSpan fromTime = new TimeSpan(15, 0, 0);
		TimeSpan toTime = new TimeSpan(19, 0, 0);
		TimeSpan checkTime = DateTime.Now.TimeOfDay;
		if (checkTime >= fromTime && checkTime <= toTime)
		{
			//we got no worried, our reward will fire at preferred time
		}
		else
		{
			//We're not within our timeframe, calculate how much until 3PM the next day
			DateTime tomorrow = DateTime.Today.AddDays(1).AddHours(15);
			TimeSpan timeToTomorrow = tomorrow - DateTime.Now;
			secToNextReward += (int) timeToTomorrow.TotalSeconds;
		}
		// Integer division truncates to whole hours, so 65.5 hours counts as 65. The amount shown
		// is CurrOfflines times those hours.
		int hoursOffline = secToNextReward  / 60 /60;
		int offlineEarnings = UpgradeManager.Instance.CurrOfflines * hoursOffline;

		string msgText =  "Your Earnings are now available! Come and collect your $ " + offlineEarnings + "!";
		CrossPlatformNotification notification = CreateNotification (secToNextReward,eNotificationRepeatInterval.NONE,msgText);

		PersistenceEngine.Instance.OfflineEarningsLocalNotificationID = NPBinding.NotificationService.ScheduleLocalNotification(notification);
	}

	public void UnscheduleOfflineEarningNotification()
	{
		NPBinding.NotificationService.CancelLocalNotification (PersistenceEngine.Instance.OfflineEarningsLocalNotificationID);
	}

	public void UnscheduleDailyRewardNotification()
	{
		NPBinding.NotificationService.CancelLocalNotification (PersistenceEngine.Instance.DailyRewardLocalNotificationID);
	}
}
