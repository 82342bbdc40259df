/* Stand-in for Windows CE's coredll.dll, built as libcoredll.so into the run folder, where Mono
   finds it for DllImport("coredll.dll"). The sound and the soft keyboard are the device's: each
   call only reports success. */
int sndPlaySound(const void *lpszSoundname, unsigned int fuSound)
{
	return 1;
}

int SipShowIM(int dwFlag)
{
	return 1;
}
