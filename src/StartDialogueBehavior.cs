/*
 * Starts the dialogue stored under a configured key on a linked controller and logs when it ends.
 */
using UnityEngine;

public class StartDialogueBehavior : MonoBehaviour {
	[SerializeField]
	private DialogueController m_dialogueController;

	[SerializeField]
	private string m_dialogueKey;

	public void StartDialogue() {
		m_dialogueController.StartDialogue(m_dialogueKey, () => {
			Debug.Log("Dialogue " + m_dialogueKey + " ended.");
		}, false);
	}
}
