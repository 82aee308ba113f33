/*
 * Accepts a character collision only when the character comes from one side of the wall, as judged
 * by an angle.
 */
using UnityEngine;

public class OneWayWall : ReactionObjectBase
{

    [SerializeField] private float acceptAngle = 85f;

	public OneWayWall ()	{	}

    // 衝突して返ってくるベクトルを計算するのは無理っぽかったので、ビミョーだけど角度で判定する.
    override public void CollideToCharacter(CharacterBase cb, Collision playerToOther)
    {
        if (cb) {
            // Converting to Vector2 drops z, so the test is done in the XY plane, on the vector
            // from the character to the wall.
            Vector2 uptoPlayer = transform.position - cb.transform.position;
            
            Vector2 wallDir = new Vector3(1, 0);      
            // The wall's local x axis, turned by the wall's rotation, is the direction that counts
            // as the front.
            wallDir = (Vector2) (transform.rotation * wallDir);

            // Vector2.Angle gives 0 to 180 degrees; with no rotation, a character directly left of
            // the wall gives 0 and is accepted, while one directly right gives 180 and is ignored
            // at the 85 limit.
            float dot = Vector2.Angle(uptoPlayer, wallDir);
            if (dot < acceptAngle) {                // 当たった角度が指定角度より鋭角だったら.
                base.CollideToCharacter(cb, playerToOther);     // 上壁とみなす.
            }
        }
    }

}
