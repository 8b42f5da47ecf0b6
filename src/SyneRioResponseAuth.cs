/// <summary>
/// Sign-in, sign-out and sign-up results; SyneRio caches the sign-in token.
/// </summary>
public class SyneRioSignInResponse : SyneRioResponse
{
    public string userName  = "";
    public string token     = "";
}

public class SyneRioSignOutResponse : SyneRioResponse
{
}

public class SyneRioSignUpResponse : SyneRioResponse
{
    public string userName = "";
}
