/*
 * Loads the scene named EncycloShop, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopCaller : MonoBehaviour {

	public void LoadShopScene(){

	SceneManager.LoadScene("EncycloShop");

	}

}
