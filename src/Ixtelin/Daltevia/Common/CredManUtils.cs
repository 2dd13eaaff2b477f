/*
 * Stores and reads string secrets in the Windows Credential Manager through advapi32. WriteCred
 * turns the key and secret into unmanaged UTF-16 buffers through NativeCredential, writes them as
 * a generic credential kept for the logon session, then frees those buffers and returns 0 or the
 * Win32 error code. ReadCred calls CredRead and wraps the returned pointer in a critical handle,
 * which copies it into a managed Credential and releases it with CredFree when disposed. All
 * exception and log messages are looked up by number through the _getString delegates.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Microsoft.Win32.SafeHandles;
using SmartAssembly.Delegates;
using SmartAssembly.HouseOfCards;

namespace Ixtelin.Daltevia.Common {
	internal sealed class CredManUtils {
		/// <summary>
		/// Mirrors the native credential type values; only GENERIC is ever written or read here.
		/// </summary>
		private enum CRED_TYPE : int {
			GENERIC = 1,
			DOMAIN_PASSWORD,
			DOMAIN_CERTIFICATE,
			DOMAIN_VISIBLE_PASSWORD,
			MAXIMUM = 5
		}

		/// <summary>
		/// Only CRED_PERSIST_SESSION is used, so a written credential lasts for the current logon
		/// session.
		/// </summary>
		private enum Persistance : int {
			CRED_PERSIST_SESSION = 1,
			CRED_PERSIST_LOCAL_MACHINE,
			CRED_PERSIST_ENTERPRISE
		}

		/// <summary>
		/// Managed view of a credential with strings in place of pointers; it only carries values
		/// into and out of NativeCredential.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct Credential {
			public uint Flags;

			public CRED_TYPE Type;

			public string TargetName;

			public string Comment;

			public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;

			/// <summary>
			/// Size in bytes, so it is twice the secret's character count for UTF-16.
			/// </summary>
			public uint CredentialBlobSize;

			public string CredentialBlob;

			public Persistance Persist;

			public uint AttributeCount;

			public IntPtr Attributes;

			public string TargetAlias;

			public string UserName;
		}

		/// <summary>
		/// Matches the unmanaged CREDENTIAL layout with raw pointers, so the string buffers can be
		/// allocated and freed explicitly.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct NativeCredential {
			public uint Flags;

			public CRED_TYPE Type;

			public IntPtr TargetName;

			public IntPtr Comment;

			public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;

			public uint CredentialBlobSize;

			public IntPtr CredentialBlob;

			public uint Persist;

			public uint AttributeCount;

			public IntPtr Attributes;

			public IntPtr TargetAlias;

			public IntPtr UserName;

			/// <summary>
			/// Uses only the target name, blob and blob size from cred; type, persistence and user
			/// name (the current Environment.UserName) are fixed. The caller owns the three buffers
			/// it allocates and must free them with FreeCoTaskMem.
			/// </summary>
			internal static NativeCredential GetNativeCredential(Credential cred) {
				return new NativeCredential {
					AttributeCount = 0u,
					Attributes = IntPtr.Zero,
					Comment = IntPtr.Zero,
					TargetAlias = IntPtr.Zero,
					Type = CRED_TYPE.GENERIC,
					Persist = (uint)Persistance.CRED_PERSIST_SESSION,
					CredentialBlobSize = cred.CredentialBlobSize,
					TargetName = Marshal.StringToCoTaskMemUni(cred.TargetName),
					CredentialBlob = Marshal.StringToCoTaskMemUni(cred.CredentialBlob),
					UserName = Marshal.StringToCoTaskMemUni(Environment.UserName)
				};
			}
		}

		/// <summary>
		/// Owns a buffer returned by CredRead and frees it with CredFree, not with the CoTaskMem
		/// allocator.
		/// </summary>
		private sealed class CriticalCredentialHandle : CriticalHandleZeroOrMinusOneIsInvalid {
			[NonSerialized]
			internal static GetString _getString;

			internal CriticalCredentialHandle(IntPtr preexistingHandle) {
				SetHandle(preexistingHandle);
			}

			internal Credential GetCredential() {
				if (!IsInvalid) {
					NativeCredential nativeCredential = (NativeCredential)Marshal.PtrToStructure(handle, typeof(NativeCredential));
					// Bytes become characters by halving, e.g. a 10-byte blob is read as 5
					// characters.
					return new Credential {
						CredentialBlobSize = nativeCredential.CredentialBlobSize,
						// An empty secret comes back with a null blob pointer.
						CredentialBlob = nativeCredential.CredentialBlob == IntPtr.Zero ? string.Empty : Marshal.PtrToStringUni(nativeCredential.CredentialBlob, (int)nativeCredential.CredentialBlobSize / 2),
						UserName = Marshal.PtrToStringUni(nativeCredential.UserName),
						TargetName = Marshal.PtrToStringUni(nativeCredential.TargetName),
						TargetAlias = Marshal.PtrToStringUni(nativeCredential.TargetAlias),
						Type = nativeCredential.Type,
						Flags = nativeCredential.Flags,
						Persist = (Persistance)nativeCredential.Persist
					};
				}
				// A zero or -1 handle holds no credential, so there is nothing to read.
				throw new InvalidOperationException(_getString(1220));
			}

			protected override bool ReleaseHandle() {
				if (!IsInvalid) {
					CredFree(handle);
					SetHandleAsInvalid();
					return true;
				}
				return false;
			}

			static CriticalCredentialHandle() {
				SmartAssembly.HouseOfCards.Strings.CreateGetStringDelegate(typeof(CriticalCredentialHandle));
			}
		}

		[DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool CredRead(string target, CRED_TYPE type, int reservedFlag, out IntPtr CredentialPtr);

		[DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool CredWrite([In] ref NativeCredential userCredential, [In] uint flags);

		[DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
		private static extern bool CredFree([In] IntPtr cred);

		/// <summary>
		/// Throws only on bad arguments; a failed write is reported through the return value
		/// instead.
		/// </summary>
		public static int WriteCred(string key, string secret) {
			if (string.IsNullOrEmpty(key)) {
				throw new ArgumentNullException(_getString(1077));
			}
			if (secret == null) {
				throw new ArgumentNullException(_getString(1086));
			}
			byte[] bytes = Encoding.Unicode.GetBytes(secret);
			// 512 bytes is 256 UTF-16 characters, e.g. a 300-character secret gives 600 bytes and
			// is rejected, while an empty secret gives 0 bytes and is allowed.
			if (bytes.Length > 512) {
				throw new ArgumentOutOfRangeException(_getString(1095));
			}
			NativeCredential nativeCredential = NativeCredential.GetNativeCredential(new Credential {
				TargetName = key,
				CredentialBlob = secret,
				CredentialBlobSize = (uint)bytes.Length,
				AttributeCount = 0u,
				Attributes = IntPtr.Zero,
				Comment = null,
				TargetAlias = null,
				Type = CRED_TYPE.GENERIC,
				Persist = Persistance.CRED_PERSIST_SESSION
			});
			// The error is read right after the call, before any other platform call can overwrite
			// it.
			int result = CredWrite(ref nativeCredential, 0u) ? 0 : Marshal.GetLastWin32Error();
			// The buffers are freed whether or not the write succeeded.
			Marshal.FreeCoTaskMem(nativeCredential.TargetName);
			Marshal.FreeCoTaskMem(nativeCredential.CredentialBlob);
			Marshal.FreeCoTaskMem(nativeCredential.UserName);
			return result;
		}

		/// <summary>
		/// Returns false with an empty string when the key is null or empty (without calling the
		/// API) or when nothing is found.
		/// </summary>
		public static bool ReadCred(string key, out string data) {
			bool result = false;
			data = string.Empty;
			if (!string.IsNullOrEmpty(key)) {
				// The work sits in the finally block of a constrained region, so the pointer from
				// CredRead is handed to the owning handle without an interruption leaking it.
				RuntimeHelpers.PrepareConstrainedRegions();
				try {
				}
				finally {
					IntPtr credentialPtr;
					bool found = CredRead(key, CRED_TYPE.GENERIC, 0, out credentialPtr);
					int lastWin32Error = Marshal.GetLastWin32Error();
					if (found) {
						// Disposal frees the native buffer after the blob has been copied into a
						// managed string.
						using (CriticalCredentialHandle criticalCredentialHandle = new CriticalCredentialHandle(credentialPtr)) {
							Credential credential = criticalCredentialHandle.GetCredential();
							result = true;
							data = credential.CredentialBlob;
						}
					} else if (lastWin32Error != WIN32ERROR_DATA_NOT_FOUND) {
						// A missing credential is expected and stays silent; any other error is
						// logged with the method name, code and key.
						_logger.Debug(_getString(1152), MethodBase.GetCurrentMethod().Name, lastWin32Error, key);
					}
				}
			}
			return result;
		}

		static CredManUtils() {
			SmartAssembly.HouseOfCards.Strings.CreateGetStringDelegate(typeof(CredManUtils));
			_logger = new Log4netLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}

		/// <summary>
		/// Win32 ERROR_NOT_FOUND, which CredRead reports when no credential matches the key.
		/// </summary>
		private const uint WIN32ERROR_DATA_NOT_FOUND = 1168u;

		private static readonly ILogger _logger;

		/// <summary>
		/// Maps numeric ids to message text.
		/// </summary>
		[NonSerialized]
		internal static GetString _getString;
	}
}
