using UnityEngine;

// 全域委派 (Global delegates shared by the data, the screens and the loaders)
public delegate void VoidDelegate();
public delegate void GameObjectDelegate(GameObject gameObj);
public delegate void ObjectDelegate(object data);
public delegate void DataChangedDelegate();
public delegate void BoolDelegate(bool value);
public delegate void IntDelegate(int value);
public delegate void MessageDialogDelegate(bool confirmed);
public delegate void MessageWithDataDialogDelegate(bool confirmed, object data);
public delegate void CurrencyChangedDelegate(long gold, int stone);
public delegate void AssetBundleDelegate(AssetBundle bundle, string error);
