using System.Collections;
using UnityEngine;

/// <summary>
/// Камень, падающий с потолка вступительной пещеры
/// </summary>
public class FallingStone : MonoBehaviour
{
	const float Height = 8f;
	const float Gravity = 9.81f;
	/// <summary>
	/// Time from the drop until the stone is removed: about 1.3 s of fall, then it lies a while.
	/// </summary>
	const float LifeTime = 4.5f;

	/// <summary>
	/// A new stone hangs under the ceiling at a random spot of the block.
	/// </summary>
	public static FallingStone Create(FallingStone prefab, BlockBase block)
	{
		var stone = ((GameObject)Instantiate(prefab.gameObject)).GetComponent<FallingStone>();
		stone.transform.parent = block.transform;
		stone.transform.localPosition = new Vector3(Random.Range(-block.Size.x / 2f, block.Size.x / 2f), Height, Random.Range(0f, block.Size.z));
		return stone;
	}

	/// <summary>
	/// Drops the stone after the delay. It is destroyed a little after it lands, even when its
	/// block is put back in the cache before that, so reused blocks do not collect stones.
	/// </summary>
	public void Fall(float delay)
	{
		Destroy(gameObject, delay + LifeTime);
		StartCoroutine(FallCoroutine(delay));
	}

	IEnumerator FallCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);

		var speed = 0f;
		var position = transform.localPosition;
		while (position.y > 0)
		{
			speed += Gravity * Time.deltaTime;
			position.y = Mathf.Max(0, position.y - speed * Time.deltaTime);
			transform.localPosition = position;
			yield return null;
		}
	}
}
