// Stand-in for ClickOnce's System.Deployment.Application (Windows only; Mono's System.Deployment
// exports no types). A program run here was never installed by ClickOnce, so it always answers that
// it is not network-deployed, and asking for the current deployment fails as ClickOnce does then.
using System;

namespace System.Deployment.Application
{
  public class InvalidDeploymentException : SystemException
  {
    public InvalidDeploymentException(string message) : base(message) { }
  }

  public sealed class ApplicationDeployment
  {
    private ApplicationDeployment() { }

    public static bool IsNetworkDeployed
    {
      get { return false; }
    }

    public static ApplicationDeployment CurrentDeployment
    {
      get { throw new InvalidDeploymentException("Application identity is not set."); }
    }

    public bool IsFirstRun
    {
      get { return false; }
    }

    public bool CheckForUpdate()
    {
      return false;
    }

    public bool Update()
    {
      return false;
    }
  }
}
