rem Started by the launcher once an update is unpacked: deletes the old program here, starts the new one from the temporary folder.
set TEMP_FILES=URL_DEL_TEMP_FILES
cd /d "%~dp0"
timeout /t 3 /nobreak
rmdir /s /q RizzMakerProgram_Data
del /q RizzMakerProgram.exe *.dll
start "" /d "%TEMP_FILES%\RizzMaker-Test" "%TEMP_FILES%\RizzMaker-Test\RizzMakerProgram.exe"
