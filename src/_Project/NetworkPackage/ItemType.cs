// 物品 / 卡包 / 資源包種類 (以整數或名稱存於資料表, 數值固定)

// 附件 / 商品的物品種類 (GoodsList、信件、轉盤以整數儲存)
public enum ItemType
{
   None = 0,
   Card = 1,
   Jewelry = 2,
   Money = 3,
   Stone = 4,
   Honor = 5,
   Energy = 6,
   Backpack = 7,
   Friend = 8,
   Character = 9,
   Exp = 10,
   Power = 11,
}

// 卡包種類 (BagData 以名稱作為字典鍵)
public enum BagType
{
   BT_P1 = 0,
   BT_P5 = 1,
   BT_P10 = 2,
   BT_Custom_09 = 19,
}

// 資源包種類 (前六項同 ReturnCheckVersion.OldBundleType; 以 ToString() 作為版號鍵)
public enum BundleType
{
   Cards = 0,
   Jewelry,
   Atlas,
   Fonts,
   Character,
   Sound,
   Effect,
   Skin,
   Widget,
   Updatable,
}
