// Stand-in for the store's purchase service (in-app billing): it always answers unpaid; only a test's own call may make it answer paid.
using System;
using UnityEngine;

public static class Billing
{
	static bool answerPaid;

	/// <summary>For tests only: the next answers are paid.</summary>
	public static void AnswerPaidForTest (bool paid) => answerPaid = paid;

	public static void Purchase (string productId, Action<string, bool> onResult)
	{
		Debug.Log ("billing: purchase of " + productId + (answerPaid ? " paid" : " not paid"));
		onResult (productId, answerPaid);
	}
}
