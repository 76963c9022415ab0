/*
 * Maps a tier id to its texture name by a linear search of productTierInfoList that returns the
 * first match.
 */
using System.Collections.Generic;
using UnityEngine;

// Datas about textures for products
public class ProductTiers : ScriptableObject
{
	[System.Serializable]
	public class ProductTextureInfo
	{
		public string productTierId;
		public string productTierTextureName;
	}
	public List<ProductTextureInfo> productTierInfoList;

	public string GetProductTierTextureName(string tierId)
	{
		foreach(ProductTextureInfo info in productTierInfoList)
		{
			if(info.productTierId == tierId)
			{
				return info.productTierTextureName;
			}
		}
		// Unknown ids yield an empty string, not null.
		return string.Empty;
	}
}
