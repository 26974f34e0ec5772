/// <summary>
/// Records which feats a run has reached as booleans in flags, whose indexes follow the order of
/// Did. GetPin and DestroyBox raise threshold flags from running counts, SetSpeed tracks the
/// slowest positive speed and the fastest speed seen, and OnTheBus sets its flag directly.
/// </summary>
public class BowlingMission
{
	public enum Did
	{
		OVER_50_PINS,
		OVER_100_PINS,
		OVER_200_PINS,
		OVER_5_BOXES,
		OVER_10_BOXES,
		LOW_SPEED,
		HIGH_SPEED,
		ON_THE_BUS,
		TERMINATOR
	}

	public bool[] flags;

	private int numberOfPins_;

	private int numberOfDestroyedBoxes_;

	private int lowSpeed_;

	private int highSpeed_;

	public BowlingMission()
	{
		this.flags = new bool[8];
		// Starting high lets the first positive speed become the minimum; a speed of 0 or below is
		// never taken as the low speed.
		this.lowSpeed_ = 9999;
		this.highSpeed_ = 0;
	}

	public void SetSpeed(int speed)
	{
		if (speed < this.lowSpeed_ && speed > 0)
		{
			this.lowSpeed_ = speed;
			// Reassigned on each new minimum, so once the low reaches 20 or less it stays true;
			// for example, speeds 30 then 15 set it on the second call.
			this.flags[5] = (this.lowSpeed_ <= 20);
		}
		if (speed > this.highSpeed_)
		{
			this.highSpeed_ = speed;
			this.flags[6] = (this.highSpeed_ >= 100);
		}
	}

	public void OnTheBus()
	{
		this.flags[7] = true;
	}

	public void GetPin()
	{
		this.numberOfPins_++;
		this.flags[0] = (this.numberOfPins_ >= 50);
		this.flags[1] = (this.numberOfPins_ >= 100);
		this.flags[2] = (this.numberOfPins_ >= 200);
	}

	public void DestroyBox()
	{
		this.numberOfDestroyedBoxes_++;
		this.flags[3] = (this.numberOfDestroyedBoxes_ >= 5);
		this.flags[4] = (this.numberOfDestroyedBoxes_ >= 10);
	}
}
