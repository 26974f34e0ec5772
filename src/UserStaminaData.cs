/*
 * Tracks action point stamina and its timed recovery. MakeRecoveryBaseDateTime records a base
 * count and a base time shifted onto the local clock. UpdateSpontaneousRecovery then derives the
 * current count from the number of whole intervals elapsed and writes it through Value. Value's
 * setter clamps negatives to zero, clears the countdown at the maximum and raises
 * EventChangeValueHandler. The maximum is read from UserData.Instance.actionPointMax on every
 * check.
 */
using UnityEngine;
using System;

[System.Serializable]
public class UserStaminaData
{
	private DateTime recoveryBaseDateTime_;        // Format : "yyyy-MM-dd HH:mm:ss"
	public DateTime RecoveryBaseDateTime { get { return recoveryBaseDateTime_;} }
	private int baseActionPoint;
	
	public int RecoveryRequireSeconds;             // スタミナ回復に必要な時間(秒)
	private int recoveryRemainSeconds;                        // 次の回復までの残時間(秒)
	
	public Action<int> EventChangeValueHandler;
	
	public UserStaminaData()
	{
	}
	
	private int stamina;
	public int Value {
		get {
			return stamina;             //	スタミナ残量
		} set {
			stamina = value;
			if (stamina < 0) stamina = 0;
			
			if (IsMax())
			{
				RecoveryRemainSeconds = 0;
			}
			
			if (EventChangeValueHandler != null) EventChangeValueHandler(stamina);
		}
	}
	
	public int RecoveryRemainSeconds
	{
		get
		{
			return recoveryRemainSeconds;             // 次の回復までの残時間(秒)
		}
		set
		{
			recoveryRemainSeconds = value;
		}
	}
	
	public int RecoveryRemainTotalSeconds
	{get{
			if(IsMax()) return 0;
			if(Value >= UserData.Instance.actionPointMax-1)
				return RecoveryRemainSeconds;
			// Example: with a maximum of 5, a Value of 2, 300 s per point and 120 s left, the
			// result is (5-1-2)*300+120 = 720 s until full.
			return (UserData.Instance.actionPointMax-1 - Value)*RecoveryRequireSeconds + RecoveryRemainSeconds;
		}
	}
	
	public bool IsMax()
	{
		return Value >= UserData.Instance.actionPointMax;
	}
	
	public string RecoveryRemainTimeToString()
	{
		if (IsMax()) return "00:00";
		
		//回復時間が1分未満のとき0秒で固まるのを防止する　fix.
		var remainTimePlust = RecoveryRemainSeconds + 1;
		
		var remainTimeTS = new System.TimeSpan(0, 0,remainTimePlust);
		return string.Format("{0:D2}:{1:D2}",  remainTimeTS.Minutes, remainTimeTS.Seconds);
	}
	
	// AP回復計算
	private void Recalculate()
	{
		var currentDateTime = System.DateTime.Now;
		
		var recoveryRequireTime = new System.TimeSpan(0, 0, RecoveryRequireSeconds);
		var diffTime = (currentDateTime - RecoveryBaseDateTime);
		
		var tapCount = baseActionPoint;
		
		if (tapCount < UserData.Instance.actionPointMax)
		{
			// Example: with a base of 2, a 300 s interval and 700 s elapsed, two steps give 4 with
			// 100 s left over, so RecoveryRemainSeconds becomes 200.
			while (diffTime >= recoveryRequireTime)
			{
				tapCount++;
				diffTime -= recoveryRequireTime;
			}
			
			if (tapCount > UserData.Instance.actionPointMax) tapCount = UserData.Instance.actionPointMax;
			if (Value != tapCount) Value = tapCount;
			
			RecoveryRemainSeconds = (int)(recoveryRequireTime - diffTime).TotalSeconds;
			
			if (IsMax()) RecoveryRemainSeconds = 0;
		}
		else
		{
			RecoveryRemainSeconds = 0;
		}
	}
	
	// AP自然回復計算
	public void UpdateSpontaneousRecovery()
	{
		if (IsMax()) return;
		
		Recalculate();
	}
	
	public void MakeRecoveryBaseDateTime(string exp, string serverTimeExp, int actionPoint)
	{
		baseActionPoint = actionPoint;
		
		if (string.IsNullOrEmpty(exp))
		{
			recoveryBaseDateTime_ = System.DateTime.Now;
		}
		else
		{
			var serverDateTime = DateTime.ParseExact(exp, "yyyy-MM-dd HH:mm:ss", null);           // サーバーが持っている基準時
			var gapSec = DateTime.ParseExact(serverTimeExp, "yyyy-MM-dd HH:mm:ss", null); // gapを取る為のnow
			var diffTime = System.DateTime.Now - gapSec;
			// Example: with a server now of 12:00:00, a base of 11:55:00 and a local now of
			// 12:00:30, the base becomes 11:55:30 in local time, which keeps the server's elapsed
			// time.
			recoveryBaseDateTime_ = serverDateTime + diffTime;
		}
	}
}
