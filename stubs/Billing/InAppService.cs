// Stand-in for the in-app billing plug-in (InAppService); not the real store: nothing is ever paid here.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Answers on its next Update, after the call that asked has returned: product data lists the ids in
/// InAppPurchasesIds (once the internet is reachable), every purchase fails unpaid and a restore
/// finishes having restored nothing. Only a test completes a purchase (CompletePurchaseForTest).
/// </summary>
public class InAppService : MonoBehaviour
{
	private const string UnpaidMessage = "no payment was made";

	private static InAppService _instance;

	private readonly List<Purchase> _purchases = new List<Purchase>();
	private readonly List<string> _pendingPurchases = new List<string>();
	private bool _isRequestingProductData;
	private bool _isRestoring;

	public event Action<string, string, int, bool> Success;
	public event Action<string, string> Fail;
	public event Action<string, string> Cancel;
	public event Action RestoreTransactionsFinishedEvent;
	public event Action<string> RestoreTransactionsFailedEvent;

	public static InAppService Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("InAppService");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<InAppService>();
			}
			return _instance;
		}
	}

	public List<Purchase> Purchases
	{
		get { return _purchases; }
	}

	public bool IsRequestingProductData
	{
		get { return _isRequestingProductData; }
	}

	public void RequestProductData()
	{
		_isRequestingProductData = true;
	}

	/// <summary>
	/// True when the purchase was started; its answer comes later through the events.
	/// </summary>
	public bool Purchase(string productId, int quantity)
	{
		if (!IsOnline || FindPurchase(productId) == null)
		{
			return false;
		}
		_pendingPurchases.Add(productId);
		return true;
	}

	public bool RestoreCompletedTransactions()
	{
		if (!IsOnline)
		{
			return false;
		}
		_isRestoring = true;
		return true;
	}

	/// <summary>
	/// For tests only: completes a paid purchase of the product, raising Success at once.
	/// </summary>
	public void CompletePurchaseForTest(string productId)
	{
		_pendingPurchases.Remove(productId);
		Purchase purchase = FindPurchase(productId);
		if (Success != null)
		{
			Success(productId, purchase != null ? purchase.Title : productId, 1, true);
		}
	}

	private static bool IsOnline
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}

	private Purchase FindPurchase(string productId)
	{
		return _purchases.Find(p => p.InAppId == productId);
	}

	private void Update()
	{
		if (_isRequestingProductData && IsOnline)
		{
			_purchases.Clear();
			foreach (FieldInfo field in typeof(InAppPurchasesIds).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (field.IsLiteral && field.FieldType == typeof(string))
				{
					_purchases.Add(new Purchase(field.Name, field.Name, (string)field.GetRawConstantValue(), 0f));
				}
			}
			_isRequestingProductData = false;
		}

		string[] unpaid = _pendingPurchases.ToArray();
		_pendingPurchases.Clear();
		foreach (string productId in unpaid)
		{
			if (Fail != null)
			{
				Fail(productId, UnpaidMessage);
			}
		}

		if (_isRestoring)
		{
			_isRestoring = false;
			if (RestoreTransactionsFinishedEvent != null)
			{
				RestoreTransactionsFinishedEvent();
			}
		}
	}
}
