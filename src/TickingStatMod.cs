/*
 * Connects a stopwatch so its interval event fires OnTick and its time-up event fires OnExpired. A
 * duration of zero or less is passed as infinity. The stopwatch's time moves only through
 * UpdateStatMod, which StatModSystem.Update calls.
 */
using UnityEngine;
using Warzone.System;

public class TickingStatMod : StatModBase {
  private Stopwatch TickWatch;

  public override void Setup(StatModDefinition definition, OriginDefinition origin) {
    base.Setup(definition, origin);
    TickWatch = new Stopwatch();
	  TickWatch.OnIntervalReached += HandleTimeToTick;
	  TickWatch.OnTimeIsUp += HandleTimeIsUp;

    float duration = float.PositiveInfinity;
    if (Definition.Duration > 0f) {
      duration = Definition.Duration;
    }
	  TickWatch.StartWithIntervals(duration, Definition.TickInterval);
  }

  private void HandleTimeToTick() {
    FireOnTick();
  }

  private void HandleTimeIsUp() {
    FireOnExpired();
  }

	public override void UpdateStatMod() {
		TickWatch.UpdateTime();
	}
}
