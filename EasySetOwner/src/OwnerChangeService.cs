/*
 * Eagerly created singleton that edits the binary Owner value under ControlPanel\Owner in the
 * registry. Its constructor copies the value's bytes as a backup and decodes five fields from them
 * into the startup owner. setOwner writes a new value of the same length built from an OwnerBean,
 * and restoreStartupOwner writes the backup back. currentOwner tracks whichever owner was last
 * written.
 */
using System;
using Microsoft.WindowsCE.Forms;

namespace EasySetOwner
{
	public class OwnerChangeService
	{
		private static OwnerChangeService instance = new OwnerChangeService();
		
		private byte[] backupRegistry;
		private OwnerBean startupOwner;
		private OwnerBean currentOwner;
		
		/// <summary>
		/// Byte offsets where the fields start, in the order name, company, address, phone, e-mail;
		/// each field is UTF-16 text, low byte first, ended by a zero character.
		/// </summary>
		private int[] offsets = new int[]{0,72,144,516, 566};
		
		private OwnerChangeService()
		{
			backupStartupOwner();
		}

		public static OwnerChangeService getInstance()
		{
			return instance;
		}
		
		
	
	
		private string backupStartupOwner()
		{
			startupOwner = new OwnerBean();
			
			Logger.getInstance().add("Backup regisrty...");
			UInt32 KeyHandle;
			if(WinCE.RegOpenKeyEx(0x80000001,"ControlPanel\\Owner",0,0,out KeyHandle)==0)
			{
				uint ValType;
				byte[] Buff = new byte[1000];
				uint len = 1000;
				WinCE.RegQueryValueEx(KeyHandle,"Owner",null,out ValType,Buff,ref len);
				WinCE.RegCloseKey(KeyHandle);
				
				backupRegistry = new byte[len];
				
				for(int i=0;i<len;i++)
				{
					backupRegistry[i]=Buff[i];
				}

				string[] str = new string[offsets.Length];
				for(int j=0;j<offsets.Length;j++)
				{
					str[j] = "";
					int offset = offsets[j];
					int charCode=int.MaxValue;
					// Reads two-byte characters until a zero one; the zero is appended too, so the
					// line after drops the last character.
					while(charCode>0)
					{				
						charCode = Buff[offset+1]*256 + Buff[offset];
						str[j]+= (char)charCode;
						offset+=2;
					}
					str[j] = str[j].Remove(str[j].Length-1,1);
				}
			
				startupOwner.Name = str[0];
				startupOwner.Company = str[1];
				startupOwner.Address = str[2];
				startupOwner.Phone = str[3];
				startupOwner.Email = str[4];
				
				currentOwner = startupOwner;
				Logger.getInstance().add("Backup regisrty completed");
				return (string)startupOwner.Name.Clone();
			}
			// Reached only when the key cannot be opened: backupRegistry and currentOwner stay
			// null and startupOwner has no fields set.
			Logger.getInstance().add("Backup regisrty failed");
			return null;
		}
		
		private void setBytes(int offset, string data, byte[] array)
		{
			if(data != null)
			{
				int currOffset = offset;
				// Each string ends before the next field, or the value's end, with room left for
				// its zero character.
				int end = array.Length;
				foreach(int o in offsets)
					if(o > offset && o < end)
						end = o;
			
				// Characters go low byte first: 'A' (65) gives 65, 0 and U+0410 (1040) gives 16,
				// 4. For the name at 0, end is 72, so at most 35 characters are written and bytes
				// 70-71 stay zero.
				for(int i=0;i<data.Length && currOffset+2<end;i++)
				{
					int c = data[i];
				
					byte h = (byte)(c/256);
					byte l = (byte)(c-h*256);
					array[currOffset] = l;
					array[currOffset+1] = h;
					currOffset+=2;
				}
			}
		}
		
		public bool setOwner(OwnerBean ownerBean)
		{
			// Starts from zeros, so fields end with a zero character and bytes outside the five
			// fields are zero; the length follows the backup, so the constructor must have read
			// the value.
			byte[] newRegistry = new byte[this.backupRegistry.Length];
			
			setBytes(offsets[0], ownerBean.Name, newRegistry);
			setBytes(offsets[1], ownerBean.Company, newRegistry);
			setBytes(offsets[2], ownerBean.Address,newRegistry);
			setBytes(offsets[3], ownerBean.Phone, newRegistry);
			setBytes(offsets[4], ownerBean.Email,newRegistry);
			
			
			Logger.getInstance().add("Try write new owner data to registry...");
			uint keyHandle;
			WinCE.RegOpenKeyEx(0x80000001,"ControlPanel\\Owner",0,0,out keyHandle);
			if(WinCE.RegSetValueEx(keyHandle, "Owner", 0, 3, newRegistry, (uint)newRegistry.Length)!=0)
			{
				WinCE.RegCloseKey(keyHandle);
				Logger.getInstance().add("Write new owner data to registry failed");
				return false;
			}
			WinCE.RegCloseKey(keyHandle);
			currentOwner = ownerBean;
			Logger.getInstance().add("Write new owner data to registry completed");
			return true;
		
		}
	
		public bool restoreStartupOwner()
		{
			Logger.getInstance().add("restore owner");
			
			uint keyHandle;
			WinCE.RegOpenKeyEx(0x80000001,"ControlPanel\\Owner",0,0,out keyHandle);
			if(WinCE.RegSetValueEx(keyHandle, "Owner", 0, 3, backupRegistry, (uint)backupRegistry.Length)!=0)
			{
				WinCE.RegCloseKey(keyHandle);
				return false;
			}
			WinCE.RegCloseKey(keyHandle);
			currentOwner = startupOwner;
			
			return true;
		}

		public OwnerBean getCurrentOwner()
		{
			return currentOwner;
		}
	
		public OwnerBean getStartupOwner()
		{
			return startupOwner;
		}
	}
}
