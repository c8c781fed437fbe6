using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class BannerBodger
{
	private bool iPhoneXBodge;

	public void DoBodge(string bodgeWhat = "bse_X2", float deltaY = 100f) {
	}
}
