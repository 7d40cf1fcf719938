/*
 * On start, shows the cokolwiek text object and sets a fixed bonus offer message.
 */
using UnityEngine;

public class SpecialOfferDebug : MonoBehaviour
{
	public SpritableTextMeshPro cokolwiek;

	void Start()
	{
		cokolwiek.gameObject.SetActive(true);
		cokolwiek.SetText("BONUS! KUP TERAZ I OTRZYMAJ\n[cash] 37 500 ZA DARMO!");
	}

	void Update()
	{

	}
}
