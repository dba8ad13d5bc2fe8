// OwnerChanger.cs
using System;

namespace EasySetOwner
{
	/// <summary>
	/// Swaps the owner text in the registry and restores the original bytes it read.
	/// </summary>
	public class OwnerChanger {

		private const uint HKEY_CURRENT_USER = 0x80000001;
		private const uint REG_BINARY = 3;
		private const int ERROR_SUCCESS = 0;

		/// <summary>
		/// Хранит информацию о Owner однако это не истинная информацию из-за 
		/// особенностей работы с реестром.
		/// </summary>
		private Byte[] ownerData;
		
		/// <summary>
		/// Хранит истинную информацию о Owner
		/// </summary>
		private String trueOwner;
	
		/// <summary>
		/// Определяет истинный Owner
		/// </summary>
		/// <returns>
		/// Истинный Owner
		/// </returns>
		private String FindTrueOwner() {
			uint keyHandle = 0;
            // When opening fails, the saved bytes stay null and Restore and SetOwner cannot work.
            if (WinCE.RegOpenKeyEx(HKEY_CURRENT_USER, "ControlPanel\\Owner", 0, 0, out keyHandle) == ERROR_SUCCESS) {
				UInt32 type = REG_BINARY;
        		Byte[] buffer = new Byte[1000];
                UInt32 count = 1000;
                // Reads at most 1000 bytes; count then holds the actual length, and only that many
                // bytes are kept.
                WinCE.RegQueryValueEx(keyHandle, "Owner", null, out type, buffer, ref count);
                WinCE.RegCloseKey(keyHandle);
        		ownerData = new Byte[count];
                for (int i = 0; i < (int)count; i++) {
                	ownerData[i] = buffer[i];
                }
                trueOwner = "";
                int x = Int32.MaxValue;
                int i2 = 0;
                // Decodes UTF-16 little-endian characters up to the first zero character; the
                // terminating null is also appended to trueOwner.
                while (x > 0) {
                    x = buffer[i2+1]*256 + buffer[i2];
                    trueOwner += (char)x;
                    i2+=2;
                }
                return trueOwner;
			}
			return null;
		}
	
		/// <summary>
		/// Возвращает актуальный Owner
		/// </summary>
		/// <returns>
		/// Текущий Owner
		/// </returns>
		public String getTrueOwner() {
            return trueOwner;
		}
		
		public OwnerChanger(out String owner) {
			if (FindTrueOwner() != null) {
				owner = trueOwner;
			} else {
				owner = null;
			}
		}
		
        /// <summary>
        /// Назначает новый Owner
        /// </summary>
        /// <param name="ownerName">
        /// Имя нового Owner'а
        /// </param>
        /// <returns>
        /// true - операция прошла успешно <br></br>
        /// false - если случилась при запси в реестр ошибка
        /// </returns>
        public Boolean SetOwner(String ownerName) {
            uint keyHandle;
            WinCE.RegOpenKeyEx(HKEY_CURRENT_USER, "ControlPanel\\Owner", 0, 0, out keyHandle);
            // The new value keeps the original length, so any bytes after the name field are
            // preserved.
            Byte[] newData = new Byte[ownerData.Length];
            int k = 0;
            // каждый символ строки заносим в массив двумя байтами:
            // сначало младший байт z = x - (y * 256), потом старший y = x / 256
            // таким образом заполняем весь массив
            // The name keeps room for its zero character within the 68 bytes cleared below.
            for (int i = 0; i < ownerName.Length && k < 66; i++) {
                int x;
                x = ownerName[i];
                Byte y = (Byte)(x/256);
                Byte z = (Byte)(x-y*256);
                newData[k] = z;
                newData[k+1] = y;
                k+=2;
            }
            // заполняем нулями до 68 байта
            for (int i = k; i < 68; i++) {
                newData[i] = 0;
            }
            // доботываем остальные байты
            for (int i = 68; i < ownerData.Length; i++) {
                newData[i] = ownerData[i];
            }
            // заносим строку в реестр
            int status = WinCE.RegSetValueEx(keyHandle, "Owner", 0, REG_BINARY, newData, (UInt32)newData.Length);
            if (status != ERROR_SUCCESS) {
                WinCE.RegCloseKey(keyHandle);
                return false;
            }
            WinCE.RegCloseKey(keyHandle);
            return true;
		}
		
        //восстанавливает настоящего Owner
        public Boolean Restore() {
            uint keyHandle;
            WinCE.RegOpenKeyEx(HKEY_CURRENT_USER, "ControlPanel\\Owner", 0, 0, out keyHandle);
            // On failure the key is closed and false is returned.
            if (WinCE.RegSetValueEx(keyHandle, "Owner", 0, REG_BINARY, ownerData, (UInt32)ownerData.Length) != ERROR_SUCCESS) {
                WinCE.RegCloseKey(keyHandle);
                return false;
            }
            WinCE.RegCloseKey(keyHandle);
            // Rereads the value so that getTrueOwner reflects what is now stored.
            FindTrueOwner();
            return true;
        }

    }
}
