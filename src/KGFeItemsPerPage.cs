/*
 * Page-size choices whose underlying values equal the item counts, so casting to int gives 10 to
 * 500.
 */
using UnityEngine;

public enum KGFeItemsPerPage
{
	e10 = 10,
	e25 = 25,
	e50 = 50,
	e100 = 100,
	e250 = 250,
	e500 = 500
}
