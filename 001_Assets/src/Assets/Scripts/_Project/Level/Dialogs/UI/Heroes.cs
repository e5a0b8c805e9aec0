/*
 * Six hero identifiers, valued 0 to 5 in declaration order.
 */
namespace Main
{
	public enum Heroes
	{
		Robin, John, Will, Tuck, Mary, Ivanhoe
	}
}
