/*
 * Hangs a rope from the helicopter and hooks the first Cargo-tagged object it touches. Before
 * pickup, the first rope segment is kinematic and pinned under the helicopter. After pickup, that
 * segment is joined to the helicopter's rigidbody and swings freely. tC records which joint state
 * was last applied, so the switch happens only once per change of taken. Each frame the
 * LineRenderer is redrawn from a helper point on the helicopter, through every rope segment, to
 * the hook once cargo is taken.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Chains Stack
/// http://forum.unity3d.com/threads/133173-Rope-virtual-bridge?p=2136218&viewfull=1#post2136218
/// </summary>
public class CargoCollector : MonoBehaviour
{
    public Transform[] ropes;
    public Transform hookModel;

    LineRenderer lR;
    Transform tr;
    Transform htr;
    bool taken;
    bool tC;
    Rigidbody rR;
    CharacterJoint rJ;
    Transform heliJoint;

    void Start()
    {
        tr = transform;
        // Needs CGame.gameManager and its helicopter to exist before this Start runs.
        htr = CGame.gameManager.helicopter.transform;
        lR = gameObject.GetComponent<LineRenderer>();
        lR.SetVertexCount(ropes.Length + 1);
        if (CGame.gameManager.mission.Mode == Mission.eMissionMode.Cargo)
        {
            // In Cargo missions the HUD is told the helicopter holds at most one load.
            CGame.gameManager.hud.SetHeliMax(1);
        }

        rR = ropes[0].rigidbody;
        rJ = ropes[0].GetComponent<CharacterJoint>();
        // With taken false and tC true, the first Update runs the release branch and pins the rope
        // as kinematic.
        taken = false;
        tC = true;

        // The helper is parented to the helicopter at the first segment's starting position, so
        // vertex 0 moves with the helicopter.
        heliJoint = new GameObject("HeliJoint").transform;
        heliJoint.parent = htr;
        heliJoint.position = rR.transform.position;
    }

    void Update()
    {
        if (taken)
        {
            if (!tC)
            {
                rJ.connectedBody = htr.rigidbody;
                rR.isKinematic = false;
                tC = true;
            }
        }
        else
        {
            if (tC)
            {
                rJ.connectedBody = null;
                rR.isKinematic = true;
                tC = false;
            }
            // While nothing is carried, the first segment is held 0.8 units below the helicopter
            // along its local up axis.
            ropes[0].position = htr.position - htr.up * 0.8f;
        }

        lR.SetPosition(0, heliJoint.position);
        for (int itr = 1; itr < ropes.Length + 1; itr++)
        {
            lR.SetPosition(itr, ropes[itr - 1].position);
        }
        if (taken)
        {
            // With three ropes the count is five: vertex 0 is the helper, vertices 1 to 3 are
            // ropes, and vertex 4 is the hook.
            lR.SetPosition(ropes.Length + 1, hookModel.position);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Cargo" && !taken)
        {
            // The last segment is snapped 0.3 units above the cargo with the cargo's rotation, and
            // the hook is parented to the cargo.
            ropes[ropes.Length - 1].rotation = other.transform.rotation;
            ropes[ropes.Length - 1].position = other.transform.position + Vector3.up * 0.3f;
            hookModel.parent = other.transform;
            hookModel.position = ropes[ropes.Length - 1].position;
            lR.SetVertexCount(ropes.Length + 2);
            // The cargo is fixed to this object's rigidbody, so it follows the rope.
            FixedJoint fJ = other.gameObject.AddComponent<FixedJoint>();
            fJ.connectedBody = rigidbody;
            // After retagging, the cargo no longer passes the Cargo check and cannot be picked up
            // again.
            other.tag = "SavedCargo";

            CGame.cameraManager.ResetTarget();
            CGame.cameraManager1.ResetTarget();
            CGame.gameManager.CargoOnHeli();
            taken = true;

        }
    }

    /// <summary>
    /// The next Update sees taken false while tC is true, so it unjoins the segment and pins the
    /// rope under the helicopter again.
    /// </summary>
    public void SetFree()
    {
        taken = false;
        hookModel.parent = ropes[ropes.Length - 1];
        hookModel.localPosition = Vector3.zero;
        lR.SetVertexCount(ropes.Length + 1);
    }
}
