/*
 * A pickup that scores and spawns an effect when a player car with a running driver enters its
 * trigger.
 */
using UnityEngine;

public class MirarixItem : MonoBehaviour {
	public float point;
	public Object effect;
    public Object effect2;
    [HideInInspector]
	public SoundID getSE;
	
	public virtual bool GetItem( RaceCar player ) {
		// The score is truncated to an int; for example, ScoreScale 1.5 and point 10 add 15. A
		// scale above 1 also switches to effect2.
		player.Score += (int)( player.ScoreScale * point );
        if (player.ScoreScale <= 1f)
        {
            Instantiate(effect, transform.position + player.transform.forward * 5f, transform.rotation);
        }
        else
        {
            Instantiate(effect2, transform.position + player.transform.forward * 5f, transform.rotation);
        }
		
			GameManager.I.SoundManager.LoadAndPlaySE( getSE.fileName, true);
		return true;
	}

	protected virtual void OnTriggerEnter( Collider other ) {
		if( other.tag == "Player" ) {
			RaceCar player = other.GetComponent<RaceCar>();
			if( player ) {
				// Hands the pickup to RaceCar.GetItem instead of calling GetItem here directly.
				if( player.Driver.running ) {
					player.GetItem( this );
				}
			}
		}
	}
}
