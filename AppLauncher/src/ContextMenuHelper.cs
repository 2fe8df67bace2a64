/*
 * Provides retry controls, a context menu item and a styled button, whose captions stay translated
 * when the language changes. The menu item runs the update through RunWithProgressAsync, which
 * disables the control until the update ends and reports failures in a message box. Both builders
 * register a language handler with SettingsStore and remove it when the control or button is
 * disposed, so the store holds no handler for a disposed control. GetRetryText supplies the first
 * caption, with a fallback if translation throws.
 */
using System;
using System.Threading.Tasks;
using App.Resources;

namespace App.Launcher
{
	public static class ContextMenuHelper
	{
		public static void AttachContextMenu(System.Windows.Forms.Control control, Action<DownloadProgress> onProgress)
		{
			// Null arguments attach nothing and give no error.
			if (control == null || onProgress == null)
			{
				return;
			}
			System.Windows.Forms.ContextMenuStrip contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
			System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem(ContextMenuHelper.GetRetryText());
			// The handler awaits the run, so the control is re-enabled only after the update task
			// finishes or fails.
			toolStripMenuItem.Click += async delegate (object s, EventArgs e)
			{
				await ContextMenuHelper.RunWithProgressAsync(control, onProgress);
			};
			contextMenuStrip.Items.Add(toolStripMenuItem);
			control.ContextMenuStrip = contextMenuStrip;
			// Registers a callback that retranslates the menu item when the language changes, and
			// removes it when the control is disposed.
			Action<string> handler = delegate (string language)
			{
				try
				{
					toolStripMenuItem.Text = LanguageSwitcher.Translate(StringTable.GetString140(), language, Array.Empty<object>());
				}
				catch
				{
				}
			};
			SettingsStore.Instance.AddLanguageChangedHandler(handler);
			// Without this removal the settings store would keep calling into a disposed control's
			// menu item.
			control.Disposed += delegate { SettingsStore.Instance.RemoveLanguageChangedHandler(handler); };
		}

		public static System.Windows.Forms.Button CreateRetryButton(System.Windows.Forms.Control control)
		{
			if (control == null)
			{
				return null;
			}
			// Uses the form when the control has no parent; with neither, no button is made.
			System.Windows.Forms.Control container = control.Parent ?? control.FindForm();
			if (container == null)
			{
				return null;
			}
			int width = 152;
			int height = 32;
			int margin = 12;
			// Centres the button vertically on the control, e.g. Top 100 and Height 40 give 100 +
			// (40 - 32) / 2 = 104.
			int top = control.Top + (control.Height - height) / 2;
			// Places the button 12 pixels left of the control; if that puts it left of x = 8 (Left
			// 100 gives -64), it moves 12 pixels right of the control instead.
			int left = control.Left - width - margin;
			if (left < 8)
			{
				left = control.Right + margin;
			}
			System.Windows.Forms.Button button = new System.Windows.Forms.Button
			{
				Name = StringTable.GetString272(),
				Text = ContextMenuHelper.GetRetryText(),
				Tag = StringTable.GetString140(),
				DialogResult = System.Windows.Forms.DialogResult.Retry,
				FlatStyle = System.Windows.Forms.FlatStyle.Flat,
				Font = new System.Drawing.Font(StringTable.GetString211(), 8.25f),
				ForeColor = System.Drawing.Color.Gainsboro,
				BackColor = System.Drawing.Color.FromArgb(30, 38, 56),
				UseVisualStyleBackColor = false,
				Cursor = System.Windows.Forms.Cursors.Hand,
				TabStop = false,
				Size = new System.Drawing.Size(width, height),
				Location = new System.Drawing.Point(left, top)
			};
			button.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(90, 110, 150);
			button.FlatAppearance.BorderSize = 1;
			button.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(44, 56, 82);
			// Clamps the button inside the container with a 6-pixel margin; the left clamp runs
			// second, so it wins when the container is narrower than the button.
			if (button.Right > container.ClientSize.Width - 6)
			{
				button.Left = container.ClientSize.Width - width - 6;
			}
			if (button.Left < 6)
			{
				button.Left = 6;
			}
			container.Controls.Add(button);
			// Draws the button above any sibling it overlaps.
			button.BringToFront();
			Action<string> handler = delegate (string language)
			{
				try
				{
					button.Text = LanguageSwitcher.Translate(StringTable.GetString140(), language, Array.Empty<object>());
				}
				catch
				{
				}
			};
			SettingsStore.Instance.AddLanguageChangedHandler(handler);
			button.Disposed += delegate { SettingsStore.Instance.RemoveLanguageChangedHandler(handler); };
			return button;
		}

		private static string GetRetryText()
		{
			try
			{
				// Translates the key in the currently saved language.
				return LanguageSwitcher.Translate(StringTable.GetString140(), SettingsStore.Instance.Current.Language, Array.Empty<object>());
			}
			catch
			{
				// Used when translation throws, for example if the settings are not yet available.
				return StringTable.GetString188();
			}
		}

		public static async Task RunWithProgressAsync(System.Windows.Forms.Control control, Action<DownloadProgress> onProgress)
		{
			// Disabling blocks overlapping update runs from repeated clicks; the finally
			// re-enables the control even after an error.
			control.Enabled = false;
			try
			{
				try
				{
					// Progress<T> captures the caller's synchronization context, so reports made
					// from the click handler run onProgress on the UI thread.
					Progress<DownloadProgress> progress = new Progress<DownloadProgress>(onProgress);
					await new UpdateManager().ApplyUpdatesAsync(progress, false);
				}
				catch (Exception ex)
				{
					// Errors end here, so the awaiting click handler never sees an exception from
					// the update.
					System.Windows.Forms.MessageBox.Show(ex.Message, StringTable.GetString353(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				}
			}
			finally
			{
				control.Enabled = true;
			}
		}
	}
}
