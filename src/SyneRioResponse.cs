/*------------------Base--------------------*/
public class SyneRioResponse
{
    public SyneRioRequestStatus requestStatus;
    /// <summary>
    /// These defaults are the combination that SyneRio's error handler shows as a connection
    /// failure.
    /// </summary>
    public SyneRioStatusCode code = SyneRioStatusCode.BAD_REQUEST;
    public SyneRioErrCode errCode = SyneRioErrCode.BASE_COMMON;
    public long time;
    public string errMessage = "";

    /// <summary>
    /// Only requestStatus decides success; code and errCode are not consulted.
    /// </summary>
    public bool OKRequest()
    {
        if (requestStatus != SyneRioRequestStatus.SUCCESSFUL)
            return false;

        return true;
    }
}
