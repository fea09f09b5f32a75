/*
 * Stand-in for the controller's native library OCAPI.dll, which can't be had here.
 * It holds only what CallenoRemoteCNC calls: the multi-handle probe exported as ordinal #1903.
 * Built as is, it is the multi-handle OCAPI (direct mode); built with -DSINGLE_HANDLE, the export
 * is left out and it is the single-handle OCAPI (server mode).
 */

/* Tells whether a link handle exists: 1 for a handle, 0 for none. */
int MULTITCPisHandleExit(void *lpLinkHandle)
{
    return lpLinkHandle != 0;
}

#ifndef SINGLE_HANDLE
__asm__(".globl \"#1903\"\n.set \"#1903\", MULTITCPisHandleExit");
#endif
