rem Started by the new program once it is copied into this folder: starts it from here.
cd /d "%~dp0"
timeout /t 3 /nobreak
start "" RizzMakerProgram.exe
