/*
 * A pooled battle sprite marches from its own side toward the middle, stops, and on Leave turns
 * around and walks off the screen, then despawns itself. Enemy units start at positive x and move
 * left; player units start at negative x and move right. Both flags are false until Init runs, so
 * Update moves nothing before then.
 */
using UnityEngine;

public class FightUnit : MonoBehaviour {

	public string Type;
	public bool IsEnemy;

	Transform tr;
	SpriteRenderer sprite;
	float endPos;
	bool engaging;
	bool leaving;

	float speed = 0.7f;

	Color enemyColor = new Color(255.0f / 255.0f, 163.0f / 255.0f, 163.0f / 255.0f, 1f);

	public void Init(bool isEnemy, string type) {
		// The transform and its "image" child renderer are looked up only once, because the pool
		// reuses the same object across many Init calls.
		if (tr == null) {
			tr = transform;
			sprite = tr.Find ("image").GetComponent<SpriteRenderer> ();
		}

		IsEnemy = isEnemy;
		Type = type;

		sprite.color = isEnemy ? enemyColor : Color.white;
		// The sprite is mirrored on x so the two sides face each other; Leave flips it back for
		// the walk away.
		sprite.transform.localScale = new Vector3 (IsEnemy ? 0.6f : -0.6f, 0.6f, 0.6f);
		sprite.sprite = Sprites.GetFightUnitSprite (Type);

		SetStartPos ();
		SetEndPos ();

		// Resetting both flags makes a reused unit march again even if it was despawned while
		// leaving.
		engaging = true;
		leaving = false;
	}

	public void Leave() {
		leaving = true;
		engaging = false;
		sprite.transform.localScale = new Vector3 (IsEnemy ? -0.6f : 0.6f, 0.6f, 0.6f);
		// The exit target lies on the unit's own side: enemies go to +3.77 and player units to
		// -3.77.
		endPos = IsEnemy ? 3.77f : -3.77f;
	}

	void SetEndPos() {
		// Each unit stops at a random point just short of the centre, within a 0.06-wide band, so
		// the fronts do not line up exactly.
		endPos = IsEnemy ? Random.Range (0.4f, 0.46f) : Random.Range (-0.46f, -0.4f);
	}

	void SetStartPos () {

		float x = 0f;
		float y = 0f;
		float z = 0f;
		float scale = 1f;

		if (Type == "melee" || Type == "range") {
			x = IsEnemy ? Random.Range (1.3f, 2.735f) : Random.Range (-2.735f, -1.3f);
			y = Random.Range (-4.57f, -4.43f);
			// The ratio runs from 0 at the lowest y to 1 at the highest. z then goes from -1 to 1
			// and scale from 1.2 to 0.4. At y=-4.50 this gives ratio 0.5, z 0 and scale 0.8. Any
			// other type stays at the origin with scale 1.
			float ratio = (y - (-4.57f)) / (-4.43f - (-4.57f));
			z = -1f + 2f * ratio;
			scale = 1.2f - 0.8f * ratio;
		}

		if (Type == "fly") {
			x = IsEnemy ? Random.Range (1.3f, 2.735f) : Random.Range (-2.735f, -1.3f);
			y = Random.Range (-4.3f, -4.19f);
			float ratio = (y - (-4.3f)) / (-4.19f - (-4.3f));
			z = -1f + 2f * ratio;
			scale = 1.2f - 0.8f * ratio;
		}

		if (Type == "angle") {
			x = IsEnemy ? Random.Range (1.3f, 2.735f) : Random.Range (-2.735f, -1.3f);
			y = Random.Range (-4.3f, -4.19f);
			float ratio = (y - (-4.3f)) / (-4.19f - (-4.3f));
			z = -1f + 2f * ratio;
			scale = 1.2f - 0.8f * ratio;
		}

		transform.localPosition = new Vector3 (x, y, z);
		tr.localScale = new Vector3 (scale, scale, scale);
	}

	void Update() {
		if (engaging) {
			// The end check comes before the step, so a unit may pass endPos by up to one frame's
			// movement.
			if (IsEnemy && tr.localPosition.x < endPos) {
				engaging = false;
				return;
			}
			if (!IsEnemy && tr.localPosition.x > endPos) {
				engaging = false;
				return;
			}
			float newx = IsEnemy ? tr.localPosition.x - speed * Time.deltaTime : tr.localPosition.x + speed * Time.deltaTime;
			tr.localPosition = new Vector3 (newx, tr.localPosition.y, tr.localPosition.z);
		} else if (leaving) {
			if (IsEnemy && tr.localPosition.x > endPos) {
				leaving = false;
				FightExpression.DespawnUnit (this);
				return;
			}
			if (!IsEnemy && tr.localPosition.x < endPos) {
				leaving = false;
				FightExpression.DespawnUnit (this);
				return;
			}
			float newx = IsEnemy ? tr.localPosition.x + speed * Time.deltaTime : tr.localPosition.x - speed * Time.deltaTime;
			tr.localPosition = new Vector3 (newx, tr.localPosition.y, tr.localPosition.z);
		}
	}
}
