/*
 * Lasts Definition.Duration: a stopwatch started in Setup fires OnExpired when its time is up, and
 * StatModSystem then removes the mod. The stopwatch advances only through UpdateStatMod, called
 * from StatModSystem.Update.
 */
using UnityEngine;
using Warzone.System;

public class TimedStatMod : StatModBase {

	private Stopwatch LifeTimeWatch;

	public override void Setup(StatModDefinition definition, OriginDefinition origin) {
		base.Setup(definition, origin);
		LifeTimeWatch = new Stopwatch();
		LifeTimeWatch.OnTimeIsUp += HandleLifeTimeExpired;
		LifeTimeWatch.Start(Definition.Duration);
	}

	public override void UpdateStatMod() {
		LifeTimeWatch.UpdateTime();
	}

	private void HandleLifeTimeExpired() {
		FireOnExpired();
	}

	private float TotalTime {
		get {
			return Definition.Duration;
		}
	}
}
