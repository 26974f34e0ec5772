/*
 * Demonstrates storing values through the ZDatabase instance reached via ZMonoSingleton and
 * reading them back. Awake writes a string, an int, a float and a Vector3, each once with Write
 * and once with WriteEnc under its own key. Unity runs Awake before any OnGUI call, so the values
 * exist before any button is pressed. OnGUI has one button per type, and each button reads both
 * copies back into DisplayMsg.
 */
using UnityEngine;

public class ZDBExample : MonoBehaviour
{
	/// <summary>
	/// Buttons sit 60 px apart at y 10, 70, 130 and 190. Each is 40 px tall, so the last ends at
	/// 230, above DisplayRect at 250.
	/// </summary>
	private readonly Rect Button1Rect = new Rect(10f, 10f, 200f, 40f);
	private readonly Rect Button2Rect = new Rect(10f, 70f, 200f, 40f);
	private readonly Rect Button3Rect = new Rect(10f, 130f, 200f, 40f);
	private readonly Rect Button4Rect = new Rect(10f, 190f, 200f, 40f);
	private string DisplayMsg = string.Empty;
	private readonly Rect DisplayRect = new Rect(10f, 250f, 350f, 120f);

	private void Awake()
	{
		// OnGUI reads Write keys with the Read methods and WriteEnc keys with the ReadEnc methods.
		// String1 and String1Enc are separate keys.
		ZMonoSingleton<ZDatabase>.instance.Write("String1", "This is string 1");
		ZMonoSingleton<ZDatabase>.instance.WriteEnc("String1Enc", "This is string 1, encrypted");
		ZMonoSingleton<ZDatabase>.instance.Write("Int1", 12345);
		ZMonoSingleton<ZDatabase>.instance.WriteEnc("Int1Enc", 54321);
		ZMonoSingleton<ZDatabase>.instance.Write("Float1", 12345.67f);
		ZMonoSingleton<ZDatabase>.instance.WriteEnc("Float1Enc", 76543.21f);
		var vector = new Vector3(10f, 20f, 30f);
		ZMonoSingleton<ZDatabase>.instance.Write("Vector3", vector);
		ZMonoSingleton<ZDatabase>.instance.WriteEnc("Vector3Enc", vector);
	}

	private void OnGUI()
	{
		// read records
		if (GUI.Button(Button1Rect, "Read String"))
		{
			DisplayMsg = string.Format("String1: '{0}'\r\nString1Enc: '{1}'", ZMonoSingleton<ZDatabase>.instance.ReadString("String1"), ZMonoSingleton<ZDatabase>.instance.ReadEncString("String1Enc"));
		}
		if (GUI.Button(Button2Rect, "Read Int"))
		{
			DisplayMsg = string.Format("Int1: '{0}'\r\nInt1Enc: '{1}'", ZMonoSingleton<ZDatabase>.instance.ReadInt("Int1", 0), ZMonoSingleton<ZDatabase>.instance.ReadEncInt("Int1Enc", 0));
		}
		if (GUI.Button(Button3Rect, "Read Float"))
		{
			DisplayMsg = string.Format("Float1: '{0}'\r\nFloat1Enc: '{1}'", ZMonoSingleton<ZDatabase>.instance.ReadFloat("Float1", 0f), ZMonoSingleton<ZDatabase>.instance.ReadEncFloat("Float1Enc", 0f));
		}
		if (GUI.Button(Button4Rect, "Read Vector3"))
		{
			DisplayMsg = string.Format("Vector3: '{0}'\r\nVector3Enc: '{1}'", ZMonoSingleton<ZDatabase>.instance.ReadVector3("Vector3"), ZMonoSingleton<ZDatabase>.instance.ReadEncVector3("Vector3Enc"));
		}
		// GUI.Button returns true only on the pass where the click happens, so the text is kept in
		// DisplayMsg and drawn again on every later OnGUI call.
		if (!string.IsNullOrEmpty(DisplayMsg))
		{
			GUI.Label(DisplayRect, DisplayMsg);
		}
	}
}
