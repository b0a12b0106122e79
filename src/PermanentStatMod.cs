/*
 * A stat mod that neither ticks nor fires expiry, so it stays until explicitly removed.
 */
using UnityEngine;

public class PermanentStatMod : StatModBase {

  public override void UpdateStatMod() {
  }
}
