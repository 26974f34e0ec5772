/*
 * Holds three integer stats. It maps maneuver and endurance levels 1–4 to display text and adds or
 * subtracts whole sets component by component.
 */
using System;

[Serializable]
public class CharacterAttributes {
    public int speed;
    public int maneuver;
    public int endurance;

    public CharacterAttributes(int speed, int maneuver, int endurance) {
        this.speed = speed;
        this.maneuver = maneuver;
        this.endurance = endurance;
    }

    /// <summary>
    /// Levels outside 1–4 give an empty string.
    /// </summary>
    public string ManeuverDescription() {
        switch (maneuver) {
            case 1: return "ふつう";
            case 2: return "ややまがる";
            case 3: return "かなりまがる";
            case 4: return "こうきどう！";
            default: return string.Empty;
        }
    }

    public string EnduranceDescription() {
        switch (endurance) {
            case 1: return "ふつう";
            case 2: return "ややがまんづよい";
            case 3: return "がまんづよい";
            case 4: return "どこんじょう！";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Operators return a new instance without clamping. A sum such as maneuver 3 + 2 = 5 therefore
    /// gets an empty description.
    /// </summary>
    public static CharacterAttributes operator +(CharacterAttributes a, CharacterAttributes b) {
        return new CharacterAttributes(
            a.speed + b.speed,
            a.maneuver + b.maneuver,
            a.endurance + b.endurance);
    }

    public static CharacterAttributes operator -(CharacterAttributes a, CharacterAttributes b) {
        return new CharacterAttributes(
            a.speed - b.speed,
            a.maneuver - b.maneuver,
            a.endurance - b.endurance);
    }
}
