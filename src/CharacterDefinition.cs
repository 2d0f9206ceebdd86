using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "New Character Definition", menuName = "Game/Create Character Definition")]
public class CharacterDefinition : GameEngineItemDefinition {
    public CharacterType playerType;
    public GameEngineAnimatedCharacter prefabAnimatedCharacter;
    public ParticleSystem prefabRunParticle;
    public ParticleSystem prefabKickParticle;

    // Owned instances that sit in a team (counted by PlayerAccount.UpdateDeployedPlayers).
    [NonSerialized]
    public int deployedInstances;

    public GameEngineItemAttribute attributeSpeed {
        get { return attributes.Find(a => a.name == "Speed"); }
    }

    public GameEngineItemAttribute attributeSkill {
        get { return attributes.Find(a => a.name == "Skill"); }
    }

    public GameEngineItemAttribute attributeShoot {
        get { return attributes.Find(a => a.name == "Shoot"); }
    }

    public int deployableCount {
        get { return RemainingUses() - deployedInstances; }
    }

    public int RemainingUses() {
        return instancesCount;
    }
}
