/* Stand-in for the handheld's coredll: GetDeviceUniqueID gives 20 bytes mixed from this machine's
 * /etc/machine-id and the application data, so each machine and application get their own stable ID. */
#include <stdint.h>
#include <stdio.h>

int GetDeviceUniqueID(const unsigned char *appData, int cbApplicationData, int dwDeviceIDVersion,
                      unsigned char *deviceIDOutput, uint32_t *pcbDeviceIDOutput)
{
	unsigned char machineID[64];
	size_t n = 0;
	FILE *f = fopen("/etc/machine-id", "r");
	if (f) {
		n = fread(machineID, 1, sizeof machineID, f);
		fclose(f);
	}
	/* FNV-1a over the machine's ID, then the application data, then each output position. */
	uint64_t h = 14695981039346656037ULL;
	for (size_t i = 0; i < n; i++)
		h = (h ^ machineID[i]) * 1099511628211ULL;
	for (int i = 0; i < cbApplicationData; i++)
		h = (h ^ appData[i]) * 1099511628211ULL;
	for (int i = 0; i < 20; i++) {
		h = (h ^ (uint64_t)i) * 1099511628211ULL;
		deviceIDOutput[i] = (unsigned char)(h >> 56);
	}
	*pcbDeviceIDOutput = 20;
	return 0;
}
