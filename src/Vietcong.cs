/*
 * Plays a random run clip and each frame turns on the ground plane to face away from the
 * helicopter, moving forward one unit per second. Becoming invisible deactivates it after three
 * seconds unless it becomes visible again first.
 */
using UnityEngine;

public class Vietcong : MonoBehaviour
{
    private Transform tr;
    private Rigidbody rb;
    private Quaternion nR;
    private Transform trP;
    private Vector3 mHP;
    private Vector3 mTr;
    public float timer;
    public AnimationClip[] animRun;
    public Renderer torso;

    void Start()
    {
        tr = transform;
        rb = rigidbody;

        gameObject.animation.Play(animRun[Random.Range(0, animRun.Length)].name);
    }

    void Update()
    {
        mHP = new Vector3(CGame.gameManager.helicopter.transform.position.x, 0, CGame.gameManager.helicopter.transform.position.z);
        mTr = new Vector3(tr.position.x, 0, tr.position.z);

        // Both points have y set to zero, so the rotation is level and points from the helicopter
        // toward this soldier.
        nR = Quaternion.LookRotation(mTr - mHP);
        tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime);
        // Moves along the soldier's own forward axis, which Slerp turns gradually toward the away
        // direction.
        tr.Translate(Vector3.forward * Time.deltaTime);
    }
    void OnBecameInvisible()
    {
        Invoke("Hide", 3.0f);
    }
    void OnBecameVisible()
    {
        CancelInvoke("Hide");
    }
    void Hide()
    {
        gameObject.SetActive(false);
    }
    
}
