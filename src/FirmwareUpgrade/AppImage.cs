/*
 * Holds one converted firmware image: the padded hex-layout program data, the packed upgrade data
 * starting at the application, and the configuration bytes with their address. The four-argument
 * constructor copies each input into new arrays, so later changes to the sources do not reach the
 * image.
 */
using System;

namespace FirmwareUpgrade
{
    public class AppImage
    {
        public byte[] appDataForHex;
        public byte[] appDataForUpgrade;
        public int configAddress;
        public byte[] configData;

        public AppImage()
        {
        }

        public AppImage(byte[] applicationData, byte[] compressedAppData, byte[] configurationData, int configurationAddress)
        {
            appDataForHex = new byte[applicationData.Length];
            Array.Copy(applicationData, 0, appDataForHex, 0, applicationData.Length);

            configData = new byte[configurationData.Length];
            Array.Copy(configurationData, 0, configData, 0, configurationData.Length);

            appDataForUpgrade = new byte[compressedAppData.Length];
            Array.Copy(compressedAppData, 0, appDataForUpgrade, 0, appDataForUpgrade.Length);

            configAddress = configurationAddress;


        }
    }




}
