/*
 * Fills a page of reusable product slots from a list of ProductInformation and remembers which
 * products are ticked across page changes. SetPageOrItems starts SetProduct, which loads each
 * thumbnail in turn and fills the next slot only when the load succeeds, restoring its toggle from
 * SelectProduts. Select_Click keeps that table in step with the toggles. The page animations slide
 * List 800 units left or right and then call Complete.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class SelectProductPage : PageListBase {
	/// <summary>
	/// 选中的产品列表，方便当翻页发生时保存上一次的选择结果
	/// </summary>
	public Hashtable SelectProduts=new Hashtable();
	public override void ClearItem (GameObject Item){
		Item.SetActive (false);
		// The name is reset before the toggle is turned off, so a handler keyed on the name, such
		// as Select_Click, sees ProductBase rather than the product ID and leaves the saved
		// selection alone.
		Item.name = "ProductBase";
		Item.transform.FindChild ("ProductImage").GetComponent<Image> ().sprite = null;
		Item.transform.FindChild ("ProductName").GetComponent<Text> ().text = string.Empty;
		Item.GetComponent<Toggle> ().isOn = false;
	}

	/// <summary>
	/// 开启下一页执行动画，当动画执行结束后执行Items赋值操作
	/// </summary>
	/// <param name="Complete"></param>
	public override void NextPageAnimation (Transform transform,ChangePageAmimationOnCompleteEvent Complete)
	{
		List.GetComponent<RectTransform>().DOLocalMoveX (-800,UIController.UIObject.AnimSpeed).OnComplete(()=>{
			Complete();
			});
	}
	/// <summary>
	/// 开启上一页(上一项)执行动画，当动画执行结束后执行Items赋值操作
	/// </summary>
	/// <param name="Complete"></param>
	public override void ProPageAnimation (Transform transform,ChangePageAmimationOnCompleteEvent Complete)
	{
		List.GetComponent<RectTransform>().DOLocalMoveX (800,UIController.UIObject.AnimSpeed).OnComplete(()=>{
			Complete();
			});
	}

	public override void SetPageOrItems (ArrayList Items)
	{
		StartCoroutine(SetProduct(Items));
	}
	IEnumerator SetProduct(ArrayList templist){
		yield return null;
		WWW LoadTexture=null;
		// Counts filled slots. A failed thumbnail skips its product, so with one failure among
		// five products only four slots fill.
		int pindex=0;
		for (int i=0; i < templist.Count; i++) {
			ProductInformation product=(ProductInformation)templist[i];
			LoadTexture=new WWW(product.Product_Path);
			yield return LoadTexture;
			if(string.IsNullOrEmpty(LoadTexture.error)){
				if(SelectProduts.Contains(product.Product_ID)){
					GameObjectItems[pindex].transform.GetComponent<Toggle>().isOn=true;
				}else{
					GameObjectItems[pindex].transform.GetComponent<Toggle>().isOn=false;
				}
				GameObjectItems[pindex].transform.FindChild("ProductImage").GetComponent<Image>().sprite=GlobeClass.CreatSprite(LoadTexture.texture,168,168);
				GameObjectItems[pindex].name=product.Product_ID;
				GameObjectItems[pindex].transform.FindChild("ProductName").GetComponent<Text>().text="编号："+product.Product_Name;
				GameObjectItems[pindex].SetActive (true);
				pindex++;
			}
		}
		LoadTexture = null;
		ColliderGamgObject.SetActive (false);
		Resources.UnloadUnusedAssets ();
	}

	public void Select_Click(Toggle Tog){
		if (Tog.isOn) {
			if(!SelectProduts.Contains(Tog.name)){
				// Used as a set of product IDs with null values; the Contains check keeps Add from
				// throwing on a repeat.
				SelectProduts.Add(Tog.name,null);
			}
		} else {
			if(SelectProduts.Contains(Tog.name)){
				SelectProduts.Remove(Tog.name);
			}
		}
	}
}
