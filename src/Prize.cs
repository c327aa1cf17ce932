/*
 * Calls IncScore once the character's x reaches this prize, then destroys the component so it
 * counts once; layer 11 never scores.
 */
using UnityEngine;

public class Prize : MonoBehaviour {

	void Update()
	{
		if (gameObject.layer == 11)
						return;

		if (Singleton<GameManager>.Instance.GetCharacterPos().x >= transform.position.x)
		{
			Singleton<GameManager>.Instance.IncScore();
			Destroy(this);
		}
	}
}
