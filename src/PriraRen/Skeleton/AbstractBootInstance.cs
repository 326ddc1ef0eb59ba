/*
 * Base for MonoBehaviour boot steps: Init starts the work, IsBootFinished reports completion, and
 * Progress stays zero unless overridden.
 */
namespace PriraRen.Skeleton {
    public abstract class AbstractBootInstance : UnityEngine.MonoBehaviour, IBoot {
        public virtual float        Progress        => 0.0f;

        public abstract bool        IsBootFinished  { get; }

        public abstract void        Init            ();
    }
}
