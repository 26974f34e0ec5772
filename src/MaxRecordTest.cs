/*
 * Stress-tests the ZDatabase instance reached through ZMonoSingleton. Update calls AddRecords
 * every frame, which writes a batch of fifty keyed records until the count passes MaxRecords. It
 * then times three single reads, and OnGUI shows whatever GuiMsg holds. The stopwatch starts in
 * Start and keeps running across frames, so the reported write time covers every frame since
 * startup.
 */
using System;
using System.Diagnostics;
using System.Text;
using UnityEngine;

public class MaxRecordTest : MonoBehaviour
{
	private const string FieldNamePrefix = "Record_{0}";
	private const string RecordText = "This is record {0}";
	private const string GuiAddMsg = "Record Count: {0}";
	private const int MaxRecords = 100000;
	private const int NumRecordsToAdd = 50;
	private int RecordCounter;
	private bool IsFinished;
	private string GuiMsg = string.Empty;
	private readonly Rect GuiMsgRect = new Rect(0f, 0f, 400f, 500f);
	private readonly Stopwatch watch = new Stopwatch();

	private void Start()
	{
		watch.Start();
	}

	private void Update()
	{
		AddRecords();
	}

	private void AddRecords()
	{
		if (IsFinished)
		{
			return;
		}

		// Acts as an if, because the body always returns, so one batch of 50 runs per frame. At
		// 100000 the check still passes, so the last batch writes records 100001 to 100050 before
		// the next frame finishes.
		while (RecordCounter <= MaxRecords)
		{
			for (int i = 0; i < NumRecordsToAdd; i++)
			{
				RecordCounter++;
				ZMonoSingleton<ZDatabase>.instance.Write(string.Format(FieldNamePrefix, RecordCounter.ToString().Trim()), string.Format(RecordText, RecordCounter));
			}
			GuiMsg = string.Format(GuiAddMsg, RecordCounter);
			return;
		}

		IsFinished = true;

		watch.Stop();

		var sb = new StringBuilder();
		sb.AppendFormat("Adding Record Time: {0} ms\r\n", watch.ElapsedMilliseconds);

		watch.Reset();
		watch.Start();
		var str = ZMonoSingleton<ZDatabase>.instance.ReadString(string.Format(FieldNamePrefix, "1"));
		watch.Stop();
		sb.AppendFormat("Reading First Record: {0}ms\r\n", watch.ElapsedMilliseconds);

		watch.Reset();
		watch.Start();
		// Integer division: with 100050 records this reads Record_50025.
		str = ZMonoSingleton<ZDatabase>.instance.ReadString(string.Format(FieldNamePrefix, (RecordCounter/2).ToString().Trim()));
		watch.Stop();
		sb.AppendFormat("Reading Middle Record: {0}ms\r\n", watch.ElapsedMilliseconds);

		watch.Reset();
		watch.Start();
		str = ZMonoSingleton<ZDatabase>.instance.ReadString(string.Format(FieldNamePrefix, RecordCounter.ToString().Trim()));
		watch.Stop();
		sb.AppendFormat("Reading Final Record '{0}':  {1}ms", RecordCounter, watch.ElapsedMilliseconds);

		GuiMsg = sb.ToString();
	}

	private void OnGUI()
	{
		if (!string.IsNullOrEmpty(GuiMsg))
		{
			GUI.Label(GuiMsgRect, GuiMsg);
		}
	}
}
