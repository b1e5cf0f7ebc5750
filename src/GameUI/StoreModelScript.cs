using System.Collections.Generic;
using UnityEngine;

namespace GameUI
{
	/// <summary>
	/// The store's preview model: one character shown at a time, wearing the previewed shirt.
	/// Characters are indexed by their prefab id.
	/// </summary>
	public class StoreModelScript : MonoBehaviour
	{
		[SerializeField] private List<Animator> characters = new List<Animator>();
		[SerializeField] private Material material;
		[SerializeField] private string idleState = "Idle";
		[SerializeField] private string animationState = "Dance";

		private Animator _activeCharacter;

		public void SetActiveCharacter(int id)
		{
			for (var i = 0; i < characters.Count; i++)
			{
				characters[i].gameObject.SetActive(i == id);
			}
			_activeCharacter = characters[id];
			_activeCharacter.GetComponentInChildren<SkinnedMeshRenderer>().material = material;
		}

		public void SetCharacterTexture(Texture texture)
		{
			material.mainTexture = texture;
		}

		public void PlayAnimation(int clipId)
		{
			_activeCharacter.Play(animationState + clipId);
		}

		public void StopAnimation()
		{
			_activeCharacter.Play(idleState);
		}
	}
}
