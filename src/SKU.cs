/*
 * Holds a store item's display text, chip multiplier and stickers, and builds its product
 * identifier from Type, an optional Sale tag and Id under a fixed prefix.
 */
using System;
using System.Collections.Generic;

public class SKU
{
	public struct Sticker
	{
		public string type;
		public string line1;
		public string line2;
	}

	private const string NoSaleFormat = "com.wildtangent.wildtangentcasino.{0}.{1}";
	private const string SaleFormat = "com.wildtangent.wildtangentcasino.{0}.{1}.{2}";
	
	public SKU(string id = null, string title = null, string description = null, string type = null, string sale = null, string image = null)
	{
		this.Id = id;
		this.Title = title;
		this.Description = description;
		this.Type = type;
		this.Sale = sale;
		this.Image = image;
	}
	
	public string Sku
	{
		get
		{
			// A non-null Sale inserts the sale segment between type and id. For example, type
			// "chips", sale "s1" and id "10k" ends in ".chips.s1.10k", while without a sale it
			// ends in ".chips.10k".
			if(Sale != null) 
			{
				return string.Format(SaleFormat, Type, Sale, Id);
			}
			return NonSaleSku;
		}
	}
	
	public string NonSaleSku
	{
		get
		{
			return string.Format(NoSaleFormat, Type, Id);
		}
	}
	
	public string Sale { get; set; }
	public string Type { get; set; }
	public string Id { get; set; }
	public string Title { get; set; }
	public string Description { get; set; }
	public string Image { get; set; }
	/// <summary>
	/// Stays 0 unless set. SKUManager sets it to 1 when config omits it.
	/// </summary>
	public float ChipMultiplier { get; set; }
	
	private List<Sticker> m_lStickers;
	/// <summary>
	/// Created on first access, so callers can always Add to it without a null check.
	/// </summary>
	public List<Sticker> Stickers
	{
		get
		{
			if(m_lStickers == null)
			{
				m_lStickers = new List<Sticker>();
			}
			return m_lStickers;
		}
	}
}
