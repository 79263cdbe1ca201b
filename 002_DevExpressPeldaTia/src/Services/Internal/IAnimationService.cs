/*
 * Reports whether animation can run and exposes Lock and Unlock calls.
 */
using DevExpress.PeldaTia.Internal.Native;
namespace DevExpress.PeldaTia.Services.Internal {
	public interface IAnimationService {
		bool CanRun();
		void Lock();
		void Unlock();
	}
}
