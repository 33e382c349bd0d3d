/*
 * Declares a platform module for the user's identity and sign-in state.
 */
namespace DrariRel {
	public interface IPlatformUserModule : IPlatformModule {
		bool Authenticated { get; }
		ulong UserID { get; }
		string UserName { get; }
		string PlatformKey { get; }
		void RequestSignIn();
		void RequestSignOut();
		bool IsSigningIn { get; }
	}
}
