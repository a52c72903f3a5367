namespace LEGO.CoreSDK
{
    using System;


    /// <summary>
    /// Class that exposes the version number of the application
    /// </summary>
    public static class ApplicationVersion
    {
        /// <summary>
        /// Version number is defined here
        /// </summary>
        public static Version Version()
        {
            // The literal is fixed, so the catch only logs and rethrows.
            try
            {
                return new Version("0.1.14");
            }
            catch (Exception ex)
            {
                LEGO.LEGOSDK.Log.Error(@"Failed to convert Version Number: '0.1.14' into a valid version. " +
                    @"See https://msdn.microsoft.com/en-us/library/y0hf9t2e(v=vs.110).aspx " +
                    @"for how to create a valid version string.");
                throw ex;
            }
        }
    }
}
