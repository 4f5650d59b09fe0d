/*
 * XD_DLL: tells whether the processor supports no-execute pages (the execute-disable / NX bit).
 * XD() returns 1 when it does, else 0.
 */
#if defined(__x86_64__) || defined(__i386__)
#include <cpuid.h>
#endif

int XD(void)
{
#if defined(__x86_64__) || defined(__i386__)
	unsigned int eax, ebx, ecx, edx;

	/* CPUID leaf 0x80000001: EDX bit 20 is the NX/XD bit. */
	if (__get_cpuid_max(0x80000000, 0) < 0x80000001)
		return 0;
	__cpuid(0x80000001, eax, ebx, ecx, edx);
	return (edx >> 20) & 1;
#elif defined(__aarch64__)
	/* Execute-never is part of the Arm64 architecture. */
	return 1;
#else
	return 0;
#endif
}
