CREATE TABLE Estadoes (Codigo INTEGER PRIMARY KEY, Descricao TEXT);
CREATE TABLE Cidades (Codigo INTEGER PRIMARY KEY, Descricao TEXT, Estado_Codigo INTEGER REFERENCES Estadoes);
CREATE TABLE Materias (Codigo INTEGER PRIMARY KEY, Descricao TEXT);
CREATE TABLE Usuarios (Codigo INTEGER PRIMARY KEY, Nome TEXT, Login TEXT, Senha TEXT, Email TEXT, Telefone TEXT, TipoUsuario INTEGER);
CREATE TABLE UsuarioMaterias (Usuario_Codigo INTEGER REFERENCES Usuarios ON DELETE CASCADE, Materia_Codigo INTEGER REFERENCES Materias, PRIMARY KEY (Usuario_Codigo, Materia_Codigo));
INSERT INTO Estadoes VALUES (1, 'São Paulo'), (2, 'Minas Gerais'), (3, 'Acre');
INSERT INTO Cidades VALUES (1, 'Santos', 1), (2, 'Campinas', 1), (3, 'Uberlândia', 2), (4, 'Belo Horizonte', 2);
INSERT INTO Materias VALUES (1, 'Português'), (2, 'Matemática'), (3, 'História'), (4, 'Geografia');
