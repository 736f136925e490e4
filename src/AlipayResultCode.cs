/// <summary>
/// Compared against the number before '#' in a response message. 9000 is the only success value
/// listed; the others are failure or cancel reasons.
/// </summary>
public class AlipayResultCode
{
    // callback result for both iOS and Android
    public const int SUCCESS = 9000;           // if pay success
    public const int SYSTEM_ERROR = 4000;      // if system error
    public const int DATA_ERROR = 4001;        // if data error
    public const int ACCOUNT_FREEZED = 4003;   // if account freezed
    public const int ACCOUNT_UNBIND = 4004;    // if account not binded
    public const int ACCOUNT_BIND_FAIL = 4005; // if account binded failed
    public const int PAY_FAIL = 4006;          // if payment failed
    public const int ACCOUNT_REBIND = 4010;    // if account rebined
    public const int SYSTEM_UPDATING = 6000;   // if system was under updating
    public const int USER_CANCEL = 6001;       // if user was cancel payment
    public const int WEB_PAY_FAIL = 7001;      // if web pay failed
}
