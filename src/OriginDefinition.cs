/*
 * Records, as a value type, where an effect came from. Type says which fields apply: a player for
 * Player origins, or an entity and behaviour id for Behaviour origins. Each factory fills only
 * those fields and leaves the rest at their defaults.
 */
using System;

public struct OriginDefinition {
  public OriginType Type;

  public Player OriginPlayer;

  public Entity OriginBehaviourEntity;
  public string BehaviourId;

  public static OriginDefinition GetStandardUndefinedOrigin() {
    var origin = new OriginDefinition();
    origin.Type = OriginType.Undefined;
    return origin;
  }

  public static OriginDefinition GetStandardBehaviourOrigin(string behaviourId, Entity behaviourEntity) {
    return new OriginDefinition {
      Type = OriginType.Behaviour,
      BehaviourId = behaviourId,
      OriginBehaviourEntity = behaviourEntity
    };
  }

  public static OriginDefinition GetStandardPlayerOrigin(Player player) {
    return new OriginDefinition {
      Type = OriginType.Player,
      OriginPlayer = player
    };
  }

}
