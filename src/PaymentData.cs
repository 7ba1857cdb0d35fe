/// <summary>
/// Payment record: the three long ids default to 0L, price is a float, and the strings default to
/// null.
/// </summary>
public class PaymentData {
	public	long						userId						= 0L;
	public	long						serviceUserId				= 0L;
	public	string						platform					= null;
	public	float						price						= 0.0f;
	public	string						currency					= null;
	public	string						os							= null;
	public	long						buyNo						= 0L;
}
