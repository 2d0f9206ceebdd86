// Stand-in for the maker's framework: the visual model of a character prefab (bones, ragdoll bodies,
// mesh) that a stick puts under itself and drives with its Animator (plain: no physics of its own).
using UnityEngine;

public class GameEngineAnimatedCharacter : MonoBehaviour
{
    public Avatar avatar;
    public SkinnedMeshRenderer meshRenderer;

    public Transform transformLeftHand;
    public Transform transformRightHand;
    public Transform transformLeftFoot;
    public Transform transformRightFoot;
    public Transform bonePelvis;

    public Rigidbody bodyHead;
    public Rigidbody bodyPelvis;
    public Rigidbody bodyMiddleSpine;
    public Rigidbody bodyLeftKnee;
    public Rigidbody bodyRightKnee;
    public Rigidbody[] ragdollBodyParts = new Rigidbody[0];

    public bool isRagdoll { get; private set; }

    public GameEngineAnimatedCharacter InstantiateCharacter(Transform parent, Material material, Vector3 position, Quaternion rotation, Animator animator)
    {
        return Instantiate(this, position, rotation, parent);
    }

    public void EnableRagdoll()
    {
        isRagdoll = true;
        foreach (Rigidbody body in ragdollBodyParts) body.isKinematic = false;
    }

    public void EnableAnimation()
    {
        isRagdoll = false;
        foreach (Rigidbody body in ragdollBodyParts) body.isKinematic = true;
    }
}
