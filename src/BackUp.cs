/*
 * An editor-created asset that holds three multi-line text fields, GameCreater, GamePlayer and
 * Skins, edited in the Inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EditorConfigBackUp", menuName = "游戏/配置备份", order = 0)]
public class BackUp : ScriptableObject
{
	[Header("Creater")]
	[TextArea]
	public string GameCreater;

	[Header("Player")]
	[TextArea]
	public string GamePlayer;

	[Header("Skins")]
	[TextArea]
	public string Skins;
}
