/*
 * Empty hooks; Main's behaviour lives in lambdas registered by HomeContext.
 */
namespace Contexts.Home.States
{
    public class HomeMainState
    {
        #region State members
        
        protected void Awake()
        {
        }

        protected void OnEnter()
        {
        }

        protected void OnExit()
        {
        }

        protected void OnDestroy()
        {
        }
        
        #endregion
    }
}
