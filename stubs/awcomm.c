/* Stand-in for LANScope agent's awcomm.dll (built into stubs/bin/libawcomm.so): the agent is
   not rebuilt here. eProtectionCommonFunction asks fnIsManaged only while an agent process
   runs, so it answers 1 (managed). */
int fnIsManaged(void)
{
    return 1;
}
