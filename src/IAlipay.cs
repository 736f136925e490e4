/*
 * Declares initialising with a user-info string and paying with a payment-info string.
 */
using UnityEngine;

public interface IAlipay{
	void Init(string userInfo);
	void Pay(string payInfo);
}
