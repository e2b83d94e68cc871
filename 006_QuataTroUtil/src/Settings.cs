/*
 * Hands out shared SettingsMemoryMappedFile instances, each created once under a lock: one for all
 * users, one for the current user and one per product-name override. It also writes those
 * instances back to their files. DelayedPersist folds requests that arrive within about a second
 * into one background Persist.
 */
using System.Diagnostics;
using System.Threading;

namespace QuataTro.Util
{
    public class Settings
    {
		/// <summary>
		/// Guards the per-product dictionary and the creation of the two default instances.
		/// </summary>
		static object m_LockMMFsByProduct = new object();
		static System.Collections.Generic.Dictionary<string, SettingsMemoryMappedFile> m_MMFsByProduct =
			new System.Collections.Generic.Dictionary<string, SettingsMemoryMappedFile>();

		static SettingsMemoryMappedFile m_AllUsersApplicationSettingsData;
		static SettingsMemoryMappedFile m_CurrentUserApplicationSettings;

		/// <summary>
		/// Double-checked locking: the outer null test skips the lock once the instance exists, and
		/// the inner test stops two threads from each creating one.
		/// </summary>
		public static SettingsMemoryMappedFile ApplicationSettingsData
		{
			get
			{
				if (m_AllUsersApplicationSettingsData == null)
				{
					lock (m_LockMMFsByProduct)
					{
						if (m_AllUsersApplicationSettingsData == null)
							m_AllUsersApplicationSettingsData = new SettingsMemoryMappedFile(FileUtils.AllUsersApplicationSettingsFilePath);
					}
				}
				return m_AllUsersApplicationSettingsData;
			}
		}
		public static SettingsMemoryMappedFile GetCurrentUserApplicationSettings(string productNameOverride)
		{
			if (productNameOverride == null)
			{
				if (m_CurrentUserApplicationSettings == null)
				{
					lock (m_LockMMFsByProduct)
					{
						if (m_CurrentUserApplicationSettings == null)
							m_CurrentUserApplicationSettings = new SettingsMemoryMappedFile(FileUtils.PerUserApplicationSettingsFilePath);
					}
				}
				return m_CurrentUserApplicationSettings;
			}

			// FileUtils.ProductNameOverride is static, so it is set only for the path lookup and
			// cleared in finally even if construction throws. Holding the lock stops two overrides
			// from being set at once through this method.
			lock (m_LockMMFsByProduct)
			{
				SettingsMemoryMappedFile result;
				if (m_MMFsByProduct.TryGetValue(productNameOverride, out result)) return result;

				try
				{
					FileUtils.ProductNameOverride = productNameOverride;
					result = new SettingsMemoryMappedFile(FileUtils.PerUserApplicationSettingsFilePath);
				}
				finally
				{
					FileUtils.ProductNameOverride = null;
				}

				m_MMFsByProduct[productNameOverride] = result;
				return result;
			}
		}

		/// <summary>
		/// Drops only the two default instances, so their next access builds new ones; per-product
		/// entries stay cached.
		/// </summary>
		public static void UnitTestClearSettings()
       {
           m_CurrentUserApplicationSettings = null;
           m_AllUsersApplicationSettingsData = null;
       }

        public static string GetApplicationPath()
        {
            string path;
            path = System.Windows.Forms.Application.StartupPath;
            return path;
        }

		static void WriteMemoryMappedFile(SettingsCategory cat)
		{
			SettingsMemoryMappedFile apath;
			switch (cat)
			{
				case SettingsCategory.CurrentUser:
					apath = GetCurrentUserApplicationSettings(null);
					break;
				// LocalMachine and Application share the all-users instance.
				case SettingsCategory.LocalMachine:
				case SettingsCategory.Application:
					apath = ApplicationSettingsData;
					break;
				default:
					throw new QuataTro.Automation.GEException(BelroBex.InvalidSettingsCategory);
			}
			apath.WriteToXml();
		}

		static object s_PersistLock = new object();
		static object s_DelayedPersistLock = new object();
		static int s_PendingPersistRequests = 0;

		public static void Persist()
		{
			lock (s_PersistLock)
			{
				lock (s_DelayedPersistLock)
				{
					// Zeroing the counter first means requests made before this point are covered
					// by this write, while a DelayedPersist that arrives during or after it queues
					// a new run.
					s_PendingPersistRequests = 0;
				}
				try
				{
					WriteMemoryMappedFile(SettingsCategory.CurrentUser);
					WriteMemoryMappedFile(SettingsCategory.Application);
				}
				catch
				{
					// we don't care if persist fails for any reason (ex. out-of-disk)
				}
			}
		}

		/// <summary>
		/// Only the request that finds the counter at zero queues a work item; later ones just
		/// count. For example, three calls within the one-second sleep queue one item, whose trace
		/// reports 3 before a single Persist runs.
		/// </summary>
		public static void DelayedPersist()
		{
			lock (s_DelayedPersistLock)
			{
				if (s_PendingPersistRequests == 0)
				{
					s_PendingPersistRequests = 1;
					ThreadPool.QueueUserWorkItem(new WaitCallback(DoBackgroundPersist));
				}
				else
				{
					s_PendingPersistRequests++;
				}
			}
		}

		private static void DoBackgroundPersist(object context)
		{
			Thread.Sleep(1000);

			int numTimes;
			lock (s_DelayedPersistLock)
			{
				numTimes = s_PendingPersistRequests;
			}

			Trace.WriteLine("Performing delayed Settings persist, " + numTimes + " persist requests pending");
			Persist();
		}
	}
}
