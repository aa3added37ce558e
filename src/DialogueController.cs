using System;
using Framework.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a dialogue of the "Dialogues" text asset of a Resources folder line by line: each line shows
/// its localized text and its picture in the layout that it names.
/// </summary>
public class DialogueController : MonoBehaviour
{
    [Serializable]
    public class Layout
    {
        public RectTransform root;
        public Text text;
        public Image picture;
    }

    /// <summary>
    /// Carries the IGUIAnimationNode that opens and closes the dialogue.
    /// </summary>
    [SerializeField]
    private RectTransform m_dialogueRoot;

    /// <summary>
    /// Indexed by DialogueLineData.layout.
    /// </summary>
    [SerializeField]
    private Layout[] m_layouts;

    static private DialogueData m_data;

    private string m_key;
    private DialogueLineData[] m_lines;
    private int m_lineIndex;
    private Action m_onEnded;
    private bool m_animated;

    /// <summary>
    /// Opens the dialogue on its first line. Each NextLine call moves on; after the last line the
    /// dialogue closes and p_onEnded is called.
    /// </summary>
    /// <param name="p_animated">Opens and closes through the root's animation node, else at once.</param>
    public void StartDialogue(string p_key, Action p_onEnded, bool p_animated)
    {
        if (m_data == null)
            m_data = JsonConvert.DeserializeObject<DialogueData>(Resources.Load<TextAsset>("Dialogues").text);
        DialogueLineData[] lines;
        if (!m_data.dialoguesData.TryGetValue(p_key, out lines))
        {
            Debug.LogWarning("[DialogueController] StartDialogue - No dialogue " + p_key);
            return;
        }
        m_key = p_key;
        m_lines = lines;
        m_lineIndex = -1;
        m_onEnded = p_onEnded;
        m_animated = p_animated;
        IGUIAnimationNode node = m_dialogueRoot.GetComponent<IGUIAnimationNode>();
        if (p_animated)
            node.ToggleAnimation(true);
        else
            node.Toggle(true);
        this.NextLine();
    }

    public void NextLine()
    {
        if (m_lines == null)
            return;
        m_lineIndex++;
        if (m_lineIndex >= m_lines.Length)
        {
            this.Close();
            return;
        }
        DialogueLineData line = m_lines[m_lineIndex];
        for (int i = 0; i < m_layouts.Length; i++)
            m_layouts[i].root.gameObject.SetActive(i == line.layout);
        Layout layout = m_layouts[line.layout];
        layout.text.text = TextLocalization.Get(line.loc);
        layout.picture.sprite = ResourcesManager.GetSprite(line.picture);
        Debug.Log("[DialogueController] " + m_key + " " + (m_lineIndex + 1) + "/" + m_lines.Length + " - layout " + line.layout + ", picture " + line.picture + ": " + layout.text.text);
    }

    private void Close()
    {
        m_lines = null;
        IGUIAnimationNode node = m_dialogueRoot.GetComponent<IGUIAnimationNode>();
        if (m_animated)
        {
            node.ToggleAnimation(false, m_onEnded);
        }
        else
        {
            node.Toggle(false);
            if (m_onEnded != null)
                m_onEnded();
        }
    }
}
