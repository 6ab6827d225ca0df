/*
 * Rocks the object about its z axis while active. Each LateUpdate advances a phase by deltaTime
 * times speed_, wraps it at over_flow_, and sets the rotation to (0, 0, sin(phase)) degrees, so it
 * swings within ±1°. StartShake picks a random integer phase from 0 to 49 and saves the current
 * angles, which StopShake restores.
 */
using UnityEngine;

public class ShakeComponent : MonoBehaviour
{
    public float speed_ = 20.0f;
    public int over_flow_ = 25;

    private float count_ = 0;
    private bool is_exec_ = false;
    private Vector3 base_rotation_ = Vector3.zero;

    void LateUpdate()
    {
        if( is_exec_ == false ) return;

        count_ += Time.deltaTime * speed_;
        count_ = count_ % over_flow_;

        transform.rotation = Quaternion.Euler( 0, 0, Mathf.Sin( count_ ) );
    }

    public void StartShake( float speed )
    {
        is_exec_ = true;
        count_ = UnityEngine.Random.Range( 0, 50 );
        base_rotation_ = transform.rotation.eulerAngles;
    }

    public void StopShake()
    {
        is_exec_ = false;
        transform.rotation = Quaternion.Euler( base_rotation_ );
    }
}
